namespace 걤
{
    public static class 걢겡
    {
    }
}
