/*
 * Rebuilds text by XOR-ing each character of e with n, keeping the low 16 bits of each result.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;

class Module1
{
    public static string SERT(string e, int n)
    {
        if (Assembly.GetExecutingAssembly().FullName == Assembly.GetCallingAssembly().FullName)
        {
            StringBuilder s = new StringBuilder();
            string x = e;
            for (int a = 0; a < x.Length; a++)
            {
                Char by = x[a];
                s.Append((char)(by ^ n));
            }
            return s.ToString();
        }
        // Callers from any other assembly get null instead of the rebuilt text.
        return null;
    }
}
