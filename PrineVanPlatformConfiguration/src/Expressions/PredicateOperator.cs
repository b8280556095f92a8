namespace PrineVan.Platform.Configuration.Expressions
{
    /// <summary>
    /// Values may be stored in configuration, so members must keep their numbers.
    /// </summary>
    public enum PredicateOperator
    {
        Equals = 0,
        GreaterThan = 1,
        GreaterThanEquals = 2,
        LessThan = 3,
        LessThanEquals = 4,
        Like = 5,
        StartsWith = 6,
        EndsWith = 7,
        /// <summary>
        /// The last five operators compare against collections rather than single values.
        /// </summary>
        In = 8,
        Contains = 9,
        ContainsAny = 10,
        ContainsAll = 11,
        ContainsNone = 12,

        // The names the hub's filter mapping and its built-in Default forms use for the same operators.
        Equal = Equals,
        EqualTo = Equals,
        GreaterThanOrEqual = GreaterThanEquals,
        LessThanOrEqual = LessThanEquals
    }
}
