namespace MelnoLia.Common.Entities
{
    /// <summary>
    /// Which tasks dbo.spDMLGetTasks lists: all of them, or the active ones (not handled yet or in
    /// progress).
    /// </summary>
    public enum TaskFilter : byte
    {
        All = 0,
        Active = 1
    }
}
