using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
public class Scratch : GameTest
{
    [Fact]
    public void Debug()
    {
        var w = new StringWriter();
        Battle();
        w.WriteLine(Player.transform.position + " " + Player.GetComponent<Rigidbody>().velocity);
        Program.Line("Jump");
        w.WriteLine(Player.transform.position + " " + Player.GetComponent<Rigidbody>().velocity);
        Program.Line("5");
        w.WriteLine(Player.transform.position + " " + Player.GetComponent<Rigidbody>().velocity);
        File.WriteAllText("/tmp/scratch.txt", w.ToString());
    }
}
