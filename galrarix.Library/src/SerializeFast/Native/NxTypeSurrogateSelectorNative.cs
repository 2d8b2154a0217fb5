/*
 * Fills the selector's surrogate table when it is constructed. Handles are assigned by counting up
 * from a start value, so each type's handle is set purely by its place in the call sequence, and a
 * writer and reader must build their selectors the same way. Every builtin is an
 * NxBuiltinSurrogate that pairs a write lambda with a read lambda, and each read lambda consumes
 * exactly the bytes its writer produced.
 */
using System;

using galrarix.Library.SerializeFast.Surrogates;

namespace galrarix.Library.SerializeFast.Native
{
  /// <summary>
  /// Selector with the null and default surrogates registered, and with useBuiltinSurrogates the
  /// framework value types as well, on the builtin handles from short.MinValue up. The order of
  /// registration fixes the handles, so new builtins go at the end.
  /// </summary>
  public class NxTypeSurrogateSelectorNative : NxTypeSurrogateSelector
  {
    /// <summary>
    /// Next handle to assign; it starts at NxTypeSurrogateConstants.FirstTypeHandle and grows by
    /// one per registration.
    /// </summary>
    protected short mNewBuiltinHandle = NxTypeSurrogateConstants.FirstTypeHandle;

    public NxTypeSurrogateSelectorNative(bool useBuiltinSurrogates)
    {
      this.mNullSurrogate    = new NxNullSurrogate();
      this.mDefaultSurrogate = new NxObjectSurrogate();
      // The null surrogate takes the first handle and the default surrogate the second. These two
      // exist even when builtins are turned off.
      this.RegisterBuiltin(this.mNullSurrogate);
      this.RegisterBuiltin(this.mDefaultSurrogate);
      if (!useBuiltinSurrogates)
        return;

      // DBNull writes no bytes and reads back as the DBNull.Value singleton, so its handle alone
      // carries the value.
      this.RegisterBuiltin(typeof(DBNull), (w, o) => { }, r => DBNull.Value);
      this.RegisterBuiltin(typeof(bool), (w, o) => w.Write((bool)o), r => r.ReadBoolean());
      this.RegisterBuiltin(typeof(byte), (w, o) => w.Write((byte)o), r => r.ReadByte());
      this.RegisterBuiltin(typeof(sbyte), (w, o) => w.Write((sbyte)o), r => r.ReadSByte());
      // A char is written as its 16-bit code unit, e.g. 'A' as 65, and cast back on reading.
      this.RegisterBuiltin(typeof(char), (w, o) => w.Write((ushort)(char)o), r => (char)r.ReadUInt16());
      this.RegisterBuiltin(typeof(short), (w, o) => w.Write((short)o), r => r.ReadInt16());
      this.RegisterBuiltin(typeof(ushort), (w, o) => w.Write((ushort)o), r => r.ReadUInt16());
      this.RegisterBuiltin(typeof(int), (w, o) => w.Write((int)o), r => r.ReadInt32());
      this.RegisterBuiltin(typeof(uint), (w, o) => w.Write((uint)o), r => r.ReadUInt32());
      this.RegisterBuiltin(typeof(long), (w, o) => w.Write((long)o), r => r.ReadInt64());
      this.RegisterBuiltin(typeof(ulong), (w, o) => w.Write((ulong)o), r => r.ReadUInt64());
      this.RegisterBuiltin(typeof(float), (w, o) => w.Write((float)o), r => r.ReadSingle());
      this.RegisterBuiltin(typeof(double), (w, o) => w.Write((double)o), r => r.ReadDouble());
      this.RegisterBuiltin(typeof(decimal), (w, o) => w.Write((decimal)o), r => r.ReadDecimal());
      this.RegisterBuiltin(typeof(string), (w, o) => w.Write((string)o), r => r.ReadString());
      // The Kind byte is written before the Ticks. The reader stores the Kind in a local first so
      // it is read before the Int64, which keeps the byte order and preserves whether the value
      // was local or UTC.
      this.RegisterBuiltin(typeof(DateTime), (w, o) => { w.Write((byte)((DateTime)o).Kind); w.Write(((DateTime)o).Ticks); }, r => { DateTimeKind kind = (DateTimeKind)r.ReadByte(); return new DateTime(r.ReadInt64(), kind); });
      this.RegisterBuiltin(typeof(TimeSpan), (w, o) => w.Write(((TimeSpan)o).Ticks), r => new TimeSpan(r.ReadInt64()));
      // A Guid always takes 16 bytes, so no length prefix is needed and the reader takes exactly
      // 16.
      this.RegisterBuiltin(typeof(Guid), (w, o) => w.Write(((Guid)o).ToByteArray()), r => new Guid(r.ReadBytes(16)));
      // A byte array varies in size, so an Int32 length goes first and tells the reader how many
      // bytes to take.
      this.RegisterBuiltin(typeof(byte[]), (w, o) => { w.Write(((byte[])o).Length); w.Write((byte[])o); }, r => r.ReadBytes(r.ReadInt32()));
    }

    private void RegisterBuiltin(Type type, Action<IO.NxBinaryWriter, object> write, Func<IO.NxBinaryReader, object> read)
    {
      this.RegisterBuiltin(new NxBuiltinSurrogate(type, write, read));
    }

    private void RegisterBuiltin(INxSerializationSurrogate surrogate)
    {
      // Post-increment hands the surrogate the current handle and then advances, so the null
      // surrogate gets FirstTypeHandle and the default surrogate FirstTypeHandle + 1.
      this.Register(surrogate, this.mNewBuiltinHandle++);
    }
  }
}
