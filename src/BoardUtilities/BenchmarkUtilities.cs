/*
 * Computes the machine's WPF rendering tier, a matching frame rate and a localized render-level
 * label once per process, and builds a localized benchmark report. The static instance is created
 * on first use of the class. Its constructor fills tier, fps and renderLevel, and the static
 * properties only read them. RunBenchmark combines a CPU score, a disk time and the rendering
 * data. The CPU score averages an FFT kernel and a Monte Carlo kernel, and each kernel doubles its
 * workload until one timed run lasts at least five seconds.
 */
using System;
using System.Windows.Media;
using BoardUtilities.Globalization;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Singleton ritorna GPUType e Render Level dell'hw su cui gira Board
/// </summary>

namespace BoardUtilities
{
    public class BenchmarkUtilities
    {

        /// <summary>
        /// Initialized once, on first use of the class, so the tier and frame rate are computed
        /// only once per process.
        /// </summary>
        static readonly BenchmarkUtilities instance = new BenchmarkUtilities();
        int tier;
        string renderLevel;
        int fps = 50;

        BenchmarkUtilities() {
            try
            {
                // WPF keeps the rendering tier in the high 16 bits of RenderCapability.Tier, so
                // shifting right by 16 leaves 0, 1 or 2.
                tier = RenderCapability.Tier >> 16;
                // Tier 0 gives 15 fps and software, tier 1 gives 30 and partial hardware, and tier
                // 2 or any other value gives 50 and full hardware.
                switch (tier)
                {
                    case 0:
                        fps = 15;
                        renderLevel = Localize.Me("software");
                        break;
                    case 1:
                        fps = 30;
                        renderLevel = Localize.Me("partial hardware");
                        break;
                    case 2:
                    default:
                        fps = 50;
                        renderLevel = Localize.Me("full hardware");
                        break;
                }
            }
            catch
            {
                // Any exception, including one from Localize.Me, falls back to the lowest frame
                // rate and the software label.
                fps = 15;
                renderLevel = Localize.Me("software");
            }
		}

		public static int Tier { get { return instance.tier; } }

		public static string RenderLevel { get { return instance.renderLevel; } }
		public static int FPS { get { return instance.fps; } }

		/// <summary>
		/// Runs the benchmarks synchronously. The two CPU kernels take at least five seconds each,
		/// so this blocks the caller for ten seconds or more, plus the disk test.
		/// </summary>
		public static string RunBenchmark()
		{
			StringBuilder sb = new StringBuilder(Localize.Me("The test completed successfully."));
			sb.AppendLine();
			sb.AppendLine();
			sb.Append(Localize.Me("CPU:"));
			sb.Append(" ");
			sb.Append(CPUBenchmark.Benchmark());
			sb.Append("     ");
			sb.Append(Localize.Me("Disk:"));
			sb.Append(" ");
			sb.Append(DiskBenchmark.Benchmark());
			sb.Append("     ");
			sb.Append(Localize.Me("GPU Type:"));
			sb.Append(" ");
			// Appends the raw tier number, not a localized name.
			sb.Append(instance.tier);
			sb.Append(" ");
			sb.Append(Localize.Me("Rendering: "));
			sb.Append(RenderLevel);

			return sb.ToString();
		}


        static class DiskBenchmark
        {

        	static readonly double REFERENCE_RESULT = 80d;
            
			public static int Benchmark()
			{

				double tempoMedioEsecuzione = RunIOTest(75000, 8);
				if (tempoMedioEsecuzione == 0)
					return 0;

                // The score is the average time per file in milliseconds, rounded to a whole
                // number, so a higher value means slower disk I/O.
                return (int)Math.Round(RunIOTest(75000, 8), 0);

            }


			/// <summary>
			/// For each of ioMaxFiles temp files, writes ioMaxRows lines, reads them back and
			/// deletes the file, timing each file with DateTime.Now, then returns the mean in
			/// milliseconds. With 75000 rows and 8 files, that is 600000 lines written and read.
			/// </summary>
			private static double RunIOTest(int ioMaxRows, int ioMaxFiles)
            {
				Random Rnd = new Random(DateTime.Now.Millisecond);

                //Apro N files e scrivo/leggo M righe
                TimeSpan ts;

				List<TimeSpan> tsFile = new List<TimeSpan>();

				// Each line is this prefix plus a fresh random double, so line lengths stay about
				// the same while the contents vary.
				string str = "abcdefghijklmnopqrstuvwxyz1234567890" + Rnd.NextDouble().ToString();

                for (int i1 = 0; i1 < ioMaxFiles; i1++)
                {
                    DateTime startTimeFile = DateTime.Now;
                    // Exceptions from creating, writing, reading or deleting are swallowed, and
                    // the elapsed time for that file is still recorded.
                    try
                    {
                        string tempFile = Path.GetTempFileName();
                        //Apro il file di testo e scrivo m righe
                        int rowCount = 0;
                        using (StreamWriter iofile = new StreamWriter(tempFile))
                        {
                            // The post-increment compares before adding 1, so the loop runs
                            // exactly ioMaxRows times.
                            while (rowCount++ < ioMaxRows)
                            {
                                iofile.WriteLine(str + Rnd.NextDouble().ToString());
                            }
                        }


                        rowCount = 0;
                        using (StreamReader ioReadFile = new StreamReader(tempFile))
                        {
                            while (rowCount++ < ioMaxRows)
                            {
                                ioReadFile.ReadLine();
                            }
                        }
                        
                        File.Delete(tempFile);
                    }
                    catch
                    {

                    }
                    DateTime currDate = DateTime.Now;
					tsFile.Add(currDate.Subtract(startTimeFile));
                }

                //Calcolo il tempo medio
				double totBenchmarkTime = 0;
				foreach(TimeSpan writeTime in tsFile)
				{
					totBenchmarkTime +=  writeTime.TotalMilliseconds;
				}
				// The list holds exactly one entry per iteration, so the count equals ioMaxFiles.
				// With 0 files this is 0/0, which gives NaN.
				var temp = totBenchmarkTime / tsFile.Count;
                return temp;
            }


		}

		static class CPUBenchmark
		{

			public static int Benchmark()
			{
				// The cast applies to the sum before the integer division: 300.7 + 200.4 = 501.1
				// becomes 501, and 501 / 2 gives 250.
				return (int)(CalculateFFT(1024, 5.0) + CalculateMonteCarlo(5.0)) / 2;
			}

			static double[] RandomVector(int N, Random R)
			{
				double[] x = new double[N];
				for (int i = 0; i < N; i++)
					x[i] = R.NextDouble();
				return x;
			}


			/// <summary>
			/// Times forward plus inverse transforms of N complex points, stored as 2N interleaved
			/// doubles. It returns 0 if the round-trip RMS error divided by N exceeds 1e-10;
			/// otherwise it returns num_flops(N) × cycles ÷ seconds × 1e-6, which is megaflops.
			/// </summary>
			static double CalculateFFT(int N, double mintime)
			{
				Random Rnd = new Random(DateTime.Now.Millisecond);
				TimeSpan theTime = TimeSpan.FromSeconds(mintime);
				double[] x = RandomVector(2 * N, Rnd);

				// Cycles go 1, 2, 4 and so on; only the last batch, the first to reach mintime,
				// feeds the result.
				long cycles = 1;
				Stopwatch sw = new Stopwatch();
				while (true)
				{
					sw.Reset();
					sw.Start();
					for (int i = 0; i < cycles; i++)
					{
						FFT.transform(x);
						FFT.inverse(x);
					}
					sw.Stop();
					if (sw.Elapsed >= theTime)
						break;
					cycles *= 2;
				}


				// verify that the FFT is correct
				if ((FFT.test(x) / (double)N) > 1.0E-10)
					return 0d;

				// the final calculation
				return FFT.num_flops(N) * cycles / sw.Elapsed.TotalSeconds * 1.0e-6;
			}

			static double CalculateMonteCarlo(double mintime)
			{
				Stopwatch sw = new Stopwatch();
				TimeSpan theTime = TimeSpan.FromSeconds(mintime);

				// Same doubling scheme as the FFT kernel. Only the final run's sample count and
				// time are used.
				int count = 1;
				while (true)
				{
					sw.Reset();
					sw.Start();
					MonteCarlo.integrate(count);
					sw.Stop();
					if (sw.Elapsed >= theTime)
						break;
					count *= 2;
				}

				// the final calculation
				return MonteCarlo.num_flops(count) / sw.Elapsed.TotalSeconds * 1.0e-6;
			}

			static class MonteCarlo
			{
				public static double num_flops(int Num_samples)
				{
					// Counts four floating-point operations per sample, so 1000000 samples count
					// as 4000000.
					return Num_samples * (1.0 + 1.0 + 2.0);
				}

				public static double integrate(int Num_samples)
				{
					Random Rnd = new Random(DateTime.Now.Millisecond);
					int under_curve = 0;
					for (int count = 0; count < Num_samples; count++)
					{
						double x = Rnd.NextDouble();
						double y = Rnd.NextDouble();

						// Points inside the unit quarter circle make up about π/4 of the square,
						// hence the multiplication by 4 below. With Num_samples 0 the result is
						// NaN.
						if (x * x + y * y <= 1.0)
							under_curve++;
					}

					return ((double)under_curve / Num_samples) * 4;
				}
			}

			/// <summary>
			/// In-place radix-2 complex FFT over arrays of interleaved real and imaginary doubles.
			/// The number of complex points must be a power of two.
			/// </summary>
			static class FFT
			{
				public static double num_flops(int N)
				{
					double Nd = (double)N;
					double logN = log2(N);
					// For N = 1024, logN = 10, so (5120 − 2) × 10 + 2 × 1025 = 53230.
					return (5.0 * Nd - 2) * logN + 2 * (Nd + 1);
				}

				public static void transform(double[] data)
				{
					transform_internal(data, -1);
				}

				/// <summary>
				/// Scaling by 1/n, where n is the number of complex points, makes transform
				/// followed by inverse return the input up to rounding.
				/// </summary>
				public static void inverse(double[] data)
				{
					transform_internal(data, +1);
					int nd = data.Length;
					int n = nd / 2;
					double norm = 1.0 / n; //forward length
					for (int i = 0; i < nd; i++)
						data[i] *= norm;
				}

				/// <summary>
				/// Overwrites data with its own round trip, then returns the root mean square of
				/// the differences from the copy taken first, over all nd doubles.
				/// </summary>
				public static double test(double[] data)
				{
					int nd = data.Length;
					double[] copy = new double[nd];
					Array.Copy(data, 0, copy, 0, nd);

					transform(data);
					inverse(data);

					double diff = 0.0;
					for (int i = 0; i < nd; i++)
					{
						double d = data[i] - copy[i];
						diff += d * d;
					}
					return Math.Sqrt(diff / nd);
				}

				private static double[] makeRandom(int n)
				{
					int nd = 2 * n;
					double[] data = new double[nd];
					Random r = new Random();
					for (int i = 0; i < nd; i++)
					{
						data[i] = r.NextDouble();
					}
					return data;
				}

				/// <summary>
				/// Finds the smallest log with 2^log ≥ n, then rejects any n that is not a power of
				/// two: 1024 gives 10, 1 gives 0, and 1000 throws because 1 &lt;&lt; 10 is 1024.
				/// </summary>
				private static int log2(int n)
				{
					int log = 0;
					int k = 1;
					while (k < n)
					{
						k *= 2;
						log++;
					}
					if (n != (1 << log))
						throw new ApplicationException(string.Format(Localize.Me("(debug) FFT: Data length is not a power of 2!: {0}"), n));
					return log;
				}


				private static void transform_internal(double[] data, int direction)
				{
					// An empty array or a single complex point is already its own transform.
					if (data.Length == 0)
						return;
					int n = data.Length / 2;
					if (n == 1)
						return;

					// Throws for an invalid length before any data is reordered.
					int logn = log2(n);

					// Bit-reversed ordering lets the butterfly passes below combine neighbouring
					// blocks in place.
					bitreverse(data);

					// Each pass merges pairs of transforms of size dual into one of size 2 × dual,
					// and logn passes cover all n points.
					for (int bit = 0, dual = 1; bit < logn; bit++, dual *= 2)
					{
						double w_real = 1.0;
						double w_imag = 0.0;

						double theta = 2.0 * direction * Math.PI / (2.0 * (double)dual);
						double s = Math.Sin(theta);
						double t = Math.Sin(theta / 2.0);
						// s2 equals 2sin²(θ/2), which is 1 − cos θ, so the recurrence below
						// rotates w without calling Cos.
						double s2 = 2.0 * t * t;

						// a = 0
						for (int b = 0; b < n; b += 2 * dual)
						{
							// Complex index b lives at data[2b] (real) and data[2b+1] (imaginary),
							// hence the doubling.
							int i = 2 * b;
							int j = 2 * (b + dual);

							double wd_real = data[j];
							double wd_imag = data[j + 1];

							data[j] = data[i] - wd_real;
							data[j + 1] = data[i + 1] - wd_imag;
							data[i] += wd_real;
							data[i + 1] += wd_imag;
						}

						// a = 1 .. (dual-1)
						for (int a = 1; a < dual; a++)
						{
							// trignometric recurrence for w-> exp(i theta) w
							{
								// Computes w × e^{iθ} using cos θ = 1 − s2, so each step of a
								// advances the twiddle factor by θ.
								double tmp_real = w_real - s * w_imag - s2 * w_real;
								double tmp_imag = w_imag + s * w_real - s2 * w_imag;
								w_real = tmp_real;
								w_imag = tmp_imag;
							}

							for (int b = 0; b < n; b += 2 * dual)
							{
								int i = 2 * (b + a);
								int j = 2 * (b + a + dual);

								double z1_real = data[j];
								double z1_imag = data[j + 1];

								double wd_real = w_real * z1_real - w_imag * z1_imag;
								double wd_imag = w_real * z1_imag + w_imag * z1_real;

								// Butterfly: the lower element becomes x_i − w·z and the upper
								// becomes x_i + w·z.
								data[j] = data[i] - wd_real;
								data[j + 1] = data[i + 1] - wd_imag;
								data[i] += wd_real;
								data[i + 1] += wd_imag;
							}
						}
					}
				}


				/// <summary>
				/// Swaps each complex element with the one at its bit-reversed index; for n = 8
				/// that swaps 1 with 4 and 3 with 6.
				/// </summary>
				private static void bitreverse(double[] data)
				{
					/* This is the Goldrader bit-reversal algorithm */
					int n = data.Length / 2;
					int nm1 = n - 1;
					int i = 0;
					int j = 0;
					for (; i < nm1; i++)
					{

						int ii = i << 1;

						int jj = j << 1;

						int k = n >> 1;

						// Swapping only when i < j exchanges each pair once, rather than swapping
						// it and then swapping it back.
						if (i < j)
						{
							double tmp_real = data[ii];
							double tmp_imag = data[ii + 1];
							data[ii] = data[jj];
							data[ii + 1] = data[jj + 1];
							data[jj] = tmp_real;
							data[jj + 1] = tmp_imag;
						}

						// Adds 1 to j in reversed bit order by clearing set bits from the top
						// down, then setting the first clear one. For n = 8, j = 4 (100) becomes 2
						// (010).
						while (k <= j)
						{
							j -= k;

							k >>= 1;
						}

						j += k;
					}
				}
			}

		}



		
    }
}
