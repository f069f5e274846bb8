/*
 * Rebuilds text by XOR-ing each character with key, keeping the low 16 bits of each result.
 */
using System.Text;
using System.Reflection;

class Module1
{
    public static string SERT(string text, int key)
    {
        if (Assembly.GetExecutingAssembly().FullName == Assembly.GetCallingAssembly().FullName)
        {
            StringBuilder s = new StringBuilder();
            for (int a = 0; a < text.Length; a++)
            {
                s.Append((char)(text[a] ^ key));
            }
            return s.ToString();
        }
        // Callers from any other assembly get null instead of the rebuilt text.
        return null;
    }
}
