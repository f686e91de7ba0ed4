namespace CustomControl
{
    /// <summary>
    /// 命名空间 CustomControl（CanMonsterInfo 引用）
    /// </summary>
    internal static class CustomControlNamespace
    {
    }
}
