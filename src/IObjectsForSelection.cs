using System;
using System.Collections;
using System.Drawing;

namespace BraveLix
{
    /// <summary>
    /// A named list of drawing objects that can be selected, with its icon.
    /// </summary>
    public interface IObjectsForSelection : IEnumerable
    {
        Guid ID { get; }
        String Name { get; }
        Image Icon { get; }
    }
}
