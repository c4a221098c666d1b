/*
 * Tests change tracking across a BoardBindableClass object graph, then the binary round trip and
 * description lookups of the error exceptions.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using BoardBaseClasses;
using Xunit;

namespace BoardSharedStructures.Tests
{
    public class FoundationTests
    {
        /// <summary>
        /// The setter raises NotifyPropertyChanged, which is what the parent's tracking observes.
        /// </summary>
        public class Child : BoardBindableClass
        {
            string _name;
            public string Name { get { return _name; } set { _name = value; NotifyPropertyChanged("Name"); } }
        }

        public class Parent : BoardBindableClass
        {
            public Child Tracked { get; } = new Child();
            /// <summary>
            /// SkipChangeTracking leaves this child out of the tracked graph, so its edits never
            /// mark the parent changed.
            /// </summary>
            [SkipChangeTracking]
            public Child Skipped { get; } = new Child();
            public ObservableCollection<Child> Items { get; } = new ObservableCollection<Child>();
        }

        [Fact]
        public void BindableClassTracksChangesOfItsGraph()
        {
            var p = new Parent();
            // Asking before StartTracking throws a plain Exception; Assert.Throws requires exactly
            // that type.
            Assert.Throws<Exception>(() => p.IsChanged());

            p.StartTracking();
            Assert.False(p.IsChanged());
            p.Skipped.Name = "skipped";
            Assert.False(p.IsChanged());
            p.Tracked.Name = "tracked";
            Assert.True(p.IsChanged());

            p.ResetChanges();
            // Resetting the parent alone does not clear the child's own changed state, so both
            // resets are needed for false.
            p.Tracked.ResetChanges();
            Assert.False(p.IsChanged());
            // Adding to a collection counts as a change, and so does editing an item after it has
            // been added, as at 213.
            p.Items.Add(new Child());
            Assert.True(p.IsChanged());

            p.ResetChanges();
            p.Items[0].Name = "item";
            Assert.True(p.IsChanged());
        }

        [Fact]
        public void ExceptionsRoundTripAndDescribeTheirErrorCode()
        {
            var ex = new BoardServerException(BoardErrorCodes.WrongPassword, "detail");
            var bf = new BinaryFormatter();
            var ms = new MemoryStream();
            bf.Serialize(ms, ex);
            ms.Position = 0;
            // ErrorCode, ExceptionType and ExtraDetail must all survive BinaryFormatter
            // serialization.
            var copy = (BoardServerException)bf.Deserialize(ms);

            Assert.Equal((int)BoardErrorCodes.WrongPassword, copy.ErrorCode);
            Assert.Equal(ExceptionTypeEnum.CanContinue, copy.ExceptionType);
            Assert.Equal("detail", copy.ExtraDetail);
            Assert.Equal("Invalid password", copy.GetExtendedDescription());
            Assert.Equal("The operator or administrator has refused the request",
                BoardExceptionDescription.GetErrorDescription(BoardErrorCodes.RefusedRequest));
            // A code with no text yields an empty string, while an unknown code like 123456 yields
            // the fallback sentence.
            Assert.Equal(string.Empty, BoardExceptionDescription.GetErrorDescription(BoardErrorCodes.OutOfMemory));
            Assert.Equal("Description Not Available.", new BoardClientException(123456).GetExtendedDescription());
        }
    }
}
