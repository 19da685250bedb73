// Stand-in for the TinyPNG plug-in's TinyPngThread: the game names the type only, as the parameter of
// BrainBit.TinyPNG.TinyPNGThreadCallback (src/Libs/TinyPNG/TinyPNG.g.cs), and never makes one.
namespace BrainBit.TinyPNG
{
    public class TinyPngThread
    {
    }
}
