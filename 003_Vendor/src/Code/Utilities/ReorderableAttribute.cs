using UnityEngine;

namespace SubjectNerd.Utilities
{
    public class ReorderableAttribute : PropertyAttribute
    {
        //
        //	Use to display Name on each element in list
        // 
        public string ElementHeader { get; protected set; }

        //
        //	Change numbering of Name on each element to start from 0 (zero) or 1.  
        //	True will make list numbering look like (1, 2, 3, 4, etc)
        //	False will make list numbering look (0, 1, 2, 3, etc)
        //
        public bool HeaderZeroIndex { get; protected set; }

        //
        //	Show elements in a single line instead multiple lines
        //
        public bool ElementSingleLine { get; protected set; }

        /// <summary>
        /// Attribute usage with no arguments binds to this constructor, so HeaderZeroIndex is false
        /// here but true when any argument is passed to the other constructor.
        /// </summary>
        public ReorderableAttribute()
        {
            ElementHeader = string.Empty;
            HeaderZeroIndex = false;
            ElementSingleLine = false;
        }

        /// <summary>
        /// Initializes properties of the attribute
        /// </summary>
        /// <param name="headerString">Change display name of elements in the list. If empty, will display "element _index_" in elements</param>
        /// <param name="isZeroIndex">If true, list will display elements as starting from 0 (zero)</param>
        /// <param name="isSingleLine">If true, list will display all elements in the list as a single line.</param>
        public ReorderableAttribute(string headerString = "", bool isZeroIndex = true, bool isSingleLine = false)
        {
            // Any call with at least one argument lands here, and HeaderZeroIndex then defaults to
            // true.
            ElementHeader = headerString;
            HeaderZeroIndex = isZeroIndex;
            ElementSingleLine = isSingleLine;
        }
    }
}
