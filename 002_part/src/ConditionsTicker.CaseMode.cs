internal sealed partial class ConditionsTicker {
    /// <summary>
    /// Letter case of the LDL lines: OneThirty writes upper case, ACIS mixed case.
    /// </summary>
    public enum CaseMode {
        OneThirty,
        ACIS
    }
}
