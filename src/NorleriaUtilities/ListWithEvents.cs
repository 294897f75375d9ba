using System.Collections.ObjectModel;

namespace NorleriaUtilities
{
    /// <summary>
    /// A list that raises events when it changes.
    /// </summary>
    public class ListWithEvents<T> : ObservableCollection<T>
    {
    }
}
