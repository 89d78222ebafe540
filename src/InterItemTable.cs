using System.Collections.Generic;

namespace InterMsg
{
    /// <summary>The main character's items by position; read both as a Dictionary&lt;object, object&gt; and, through
    /// this indexer, as items.</summary>
    public class InterItemTable : Dictionary<object, object>
    {
        public new InterItem this[object position]
        {
            get { return (InterItem)base[position]; }
            set { base[position] = value; }
        }
    }
}
