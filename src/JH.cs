namespace JH
{
    /// <summary>
    /// 命名空间 JH（HandBook、KaiFuSignSys 引用）
    /// </summary>
    internal static class JHNamespace
    {
    }
}
