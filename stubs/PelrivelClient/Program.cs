// Stand-in for PelrivelClient.exe, the desktop client that is not in these sources. It does
// nothing; the project file gives it the product's file version, which Constants.VERSION reads.
internal static class Program
{
    private static void Main()
    {
    }
}
