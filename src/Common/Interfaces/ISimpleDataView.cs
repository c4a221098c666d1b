/*
 * Exposes a view's layout, its execution result and table, and accepts values posted to the data
 * entry engine.
 */
using BoardUtilities;

namespace BoardSharedStructures
{
    public interface ISimpleDataView
    {
        Layout Layout { get; }
        LayoutResponse Result { get; }
        BoardDataTable Table { get; }

        void PostValueToDataEntryEngine(BoardDataViewValue value);
    }
}
