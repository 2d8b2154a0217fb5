/*
 * Bounds for surrogate type handles: ordinary handles run from MinTypeHandle to short.MaxValue.
 */
namespace galrarix.Library.SerializeFast
{
  public class NxTypeSurrogateConstants
  {
    internal const short FirstTypeHandle = short.MinValue;

    public const short MinTypeHandle = (short)-28672;
    public const short MaxTypeHandle = short.MaxValue;
  }
}
