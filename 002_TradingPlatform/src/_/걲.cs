namespace 겅
{
    public static class 걲
    {
        public static class ar
        {
        }
    }
}
