namespace IxnoTec.Protocol
{
    /// <summary>
    /// Platform a user logs in with; GamePrefs.LastLoginPlatform keeps it as an int, -1 for none.
    /// </summary>
    public enum LoginType
    {
        Guest,
        Google,
        VKontakte
    }
}
