namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions
{
    /// <summary>
    /// String, Integer and Boolean are the same values as Nvarchar, Int and Bit under the names
    /// the services use.
    /// </summary>
    public enum DatabaseFieldType
    {
        Guid,
        Binary,
        Bit,
        DateTime,
        Int,
        Nvarchar,
        String = Nvarchar,
        Integer = Int,
        Boolean = Bit
    }

    public sealed class DatabaseFieldInfo
    {
        public DatabaseFieldInfo(string name, DatabaseFieldType fieldType)
        {
            Name = name;
            FieldType = fieldType;
        }

        public string Name { get; private set; }

        public DatabaseFieldType FieldType { get; private set; }
    }

    public sealed class DatabaseFieldValue
    {
        public DatabaseFieldValue(DatabaseFieldInfo field, object value)
        {
            Field = field;
            Value = value;
        }

        public DatabaseFieldInfo Field { get; private set; }

        public object Value { get; private set; }
    }

    public enum DatabaseConditionType
    {
        And,
        Or
    }

    public enum DatabaseConditionComparison
    {
        Equal,
        NotEqual,
        GreaterThan,
        LessThan
    }

    /// <summary>
    /// Compares Field with Value; Type joins it to the conditions before it.
    /// </summary>
    public sealed class DatabaseQueryCondition
    {
        public DatabaseQueryCondition(DatabaseFieldInfo field, DatabaseConditionType type, DatabaseConditionComparison comparison)
        {
            Field = field;
            Type = type;
            Comparison = comparison;
        }

        public DatabaseFieldInfo Field { get; private set; }

        public DatabaseConditionType Type { get; private set; }

        public DatabaseConditionComparison Comparison { get; private set; }

        public object Value { get; set; }
    }

    public static class Constants
    {
        /// <summary>
        /// Put in place of each batch separator before a script is split into batches.
        /// </summary>
        public const string SqlSplitString = "<<SQL_SPLIT>>";
    }
}
