using System;

// Calls each shipped library and prints what came back.
static class Program
{
    [STAThread]
    static void Main()
    {
        CryptoExample.Run();
        FormLibExample.Run();
        EmailExample.Run();
        DraleVikExample.Run();
    }

    public static string Hex(byte[] bytes)
    {
        return BitConverter.ToString(bytes).Replace("-", "");
    }
}
