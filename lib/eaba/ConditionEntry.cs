namespace eaba
{
    /// <summary>
    /// A limit a GLL line-array system sets on its configurations, checked on the placed array: which limit (Kind),
    /// the frame it holds for (Name, the frame key; empty for every frame), the box type it counts (Target, for
    /// MaxBoxCountByType only; empty otherwise) and the limit's value (a count, kilograms, degrees or metres).
    /// Element conditions hold for the array's boxes, connector conditions for its rigging.
    /// </summary>
    public class ConditionEntry : uupg
    {
        public enum ConditionKind
        {
            MaxBoxCountByType,
            MaxWeight,
            MaxTiltAngle,
            MinTiltAngle,
            AboveUpperLimit,
            BelowLowerLimit
        }

        public ConditionEntry(string frameName, ConditionKind kind, string target, double condition)
        {
            Name = frameName;
            Kind = kind;
            Target = target;
            Condition = condition;
        }

        public ConditionKind Kind { get; }

        public string Target { get; }

        public double Condition { get; }
    }
}
