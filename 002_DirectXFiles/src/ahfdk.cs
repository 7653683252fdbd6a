using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;

internal sealed partial class ahfdk
{
  private static string tableKey;
  private static ahfdk.NameDecoder nameDecoder;

  static ahfdk()
  {
    Assembly executingAssembly = Assembly.GetExecutingAssembly();
    // The decoder must be assigned before the next line, which uses it to get the resource name.
    ahfdk.nameDecoder = new ahfdk.NameDecoder(ahfdk.kmlmt);
    Stream resourceStream = ahfdl.kmlmw(executingAssembly.GetManifestResourceStream(ahfdk.nameDecoder(0)));
    ahfdk.tableKey = new ahfdk.TableLoader().kmlmv(resourceStream);
  }

  /// <summary>
  /// This only works once the static constructor has stored a Hashtable under tableKey in the
  /// AppDomain data. An id that is not in the table returns null.
  /// </summary>
  public static string kmlms(int p0) => (string) ((Hashtable) AppDomain.CurrentDomain.GetData(ahfdk.tableKey))[(object) p0];

  public static string kmlmt(int p0)
  {
    char[] chArray = "\u00197+*\u0016".ToCharArray();
    int index = chArray.Length;
    // Each char is XORed with 123 and with p0. The output therefore depends on p0, and the same p0
    // applied twice restores the input.
    while (--index >= 0)
      chArray[index] = (char) (chArray[index] ^ 123 ^ p0);
    return new string(chArray);
  }

  private sealed partial class TableLoader
  {
    public string kmlmv(Stream stream)
    {
      AssemblyName assemblyName = new AssemblyName("?");
      BindingFlags bindingFlags = BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static;
      AssemblyBuilder assemblyBuilder;
      try
      {
        assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run);
      }
      catch (Exception)
      {
        // If the direct call throws, the same factory method is called again through reflection.
        assemblyBuilder = (AssemblyBuilder) typeof (AssemblyBuilder).InvokeMember("DefineDynamicAssembly", bindingFlags, (Binder) null, (object) null, new object[2]
        {
          (object) assemblyName,
          (object) AssemblyBuilderAccess.Run
        });
      }
      TypeBuilder typeBuilder = assemblyBuilder.DefineDynamicModule("?").DefineType("?", TypeAttributes.NotPublic);
      // kmlmu must define the static method named below before CreateType seals the type.
      this.kmlmu(typeBuilder);
      return (string) typeBuilder.CreateType().InvokeMember("?", bindingFlags, (Binder) null, (object) null, new object[1]
      {
        (object) stream
      });
    }
  }

  private delegate string NameDecoder(int p0);
}
