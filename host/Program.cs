// The start: the Unity player's part comes with the issue "Start".
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
