using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh start of the program, with no save data, for each test.
public abstract class Fresh
{
    protected Fresh()
    {
        string prefs = Path.GetTempFileName();
        File.Delete(prefs);
        Host.Boot(prefs);
        CameraFade.IsFadeLock = false;
        CameraFade.SetCameraActive(false);
    }

    // The commands that play a stage to its clear, as a person types them.
    protected static string[] Script(string name)
    {
        return File.ReadAllLines(Path.Combine("Scripts", name));
    }

    // Types the commands and returns all that the host printed.
    protected static string Play(params string[] commands)
    {
        return string.Join("\n", commands.Select(Host.Do));
    }
}

