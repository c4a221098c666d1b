/*
 * Adds an IATOContainer extension that lists the entity indices chosen by its tuners, returning an
 * empty collection when the container is null or inactive.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using BoardSharedStructures;

namespace BoardUtilities
{
    public static class IATOContainerExtension
    {
        public static ICollection<int> GetTunersEntities(this IATOContainer atoContainer)
        {
            ICollection<int> tunersEntities = new Collection<int>();

            if ((atoContainer != null) && (atoContainer.IsActive))
            {
                // Tuners whose SelectedEntityIdx is zero or negative are left out.
                tunersEntities = atoContainer.Tuners.Where(tuner => tuner.SelectedEntityIdx > 0).Select(tuner => tuner.SelectedEntityIdx).ToList();
            }

            return tunersEntities;
        }
    }
}
