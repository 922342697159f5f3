using System;
using System.ComponentModel;

namespace App.Matching
{
    /// <summary>
    /// 枚举匹配方式
    /// </summary>
    internal enum MatchKind
    {
        /// <summary>
        /// Exact is 0, so an unset MatchKind means exact matching.
        /// </summary>
        Exact = 0,
        Prefix = 1,
        Suffix = 2,
        Contains = 3,
    } // End Enumeration

    /// <summary>
    /// 枚举排序方式
    /// </summary>
    internal enum SortOrder
    {
        Ascending = 0,
        Descending = 1,
        Unsorted = 2,
    } // End Enumeration

    /// <summary>
    /// 枚举比较运算符，说明中为对应符号
    /// </summary>
    internal enum Comparison
    {
        /// <summary>
        /// Each Description holds the operator symbol and is read through reflection on the field.
        /// The numeric values follow declaration order, not any ordering of the symbols.
        /// </summary>
        [Description(">")]
        GreaterThan = 0,
        [Description(">=")]
        GreaterOrEqual = 1,
        [Description("<")]
        LessThan = 2,
        [Description("<=")]
        LessOrEqual = 3,
        [Description("=")]
        Equal = 4,
        [Description("!=")]
        NotEqual = 5,
    } // End Enumeration

} // End Namespace
