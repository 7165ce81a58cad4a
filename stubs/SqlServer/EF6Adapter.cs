// Part of the SQL Server stand-in, run at build time: adapts System.Data.SQLite.EF6 1.0.115.5 to
// System.Data.SQLite 2.0.4 with Mono.Cecil.
// usage: mono EF6Adapter.exe <System.Data.SQLite.EF6.dll in> <out>
using System.IO;
using System.Linq;
using System.Text;
using Mono.Cecil;
using Mono.Cecil.Cil;

static class EF6Adapter
{
    const string ManifestName = "System.Data.SQLite.SQLiteProviderServices.ProviderManifest.xml";

    // Store types that the entity model names and the manifest lacks.
    const string AddedTypes = @"
    <Type Name=""text"" PrimitiveTypeKind=""String"">
      <FacetDescriptions>
        <MaxLength Minimum=""1"" Maximum=""2147483647"" DefaultValue=""2147483647"" Constant=""false"" />
        <Unicode DefaultValue=""false"" Constant=""false"" />
        <FixedLength DefaultValue=""false"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""numeric"" PrimitiveTypeKind=""Decimal"">
      <FacetDescriptions>
        <Precision Minimum=""1"" Maximum=""53"" DefaultValue=""18"" Constant=""false"" />
        <Scale Minimum=""0"" Maximum=""53"" DefaultValue=""0"" Constant=""false"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""date"" PrimitiveTypeKind=""DateTime"">
      <FacetDescriptions>
        <Precision DefaultValue=""3"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
  </Types>";

    static void Main(string[] args)
    {
        ModuleDefinition module = ModuleDefinition.ReadModule(args[0]);
        AssemblyNameReference sqlite = module.AssemblyReferences.First(r => r.Name == "System.Data.SQLite");
        sqlite.Version = new System.Version(2, 0, 4, 0);

        foreach (MethodDefinition method in module.GetTypes().SelectMany(t => t.Methods).Where(m => m.HasBody))
        {
            ILProcessor il = method.Body.GetILProcessor();
            foreach (Instruction instruction in method.Body.Instructions.ToList())
            {
                // (a) 2.0.4 has ParseConnectionString with a fourth bool, strict; false keeps the behaviour.
                var called = instruction.Operand as MethodReference;
                if (called != null && called.Name == "ParseConnectionString" && called.Parameters.Count == 3)
                {
                    var withStrict = new MethodReference(called.Name, called.ReturnType, called.DeclaringType);
                    foreach (ParameterDefinition parameter in called.Parameters)
                    {
                        withStrict.Parameters.Add(new ParameterDefinition(parameter.ParameterType));
                    }
                    withStrict.Parameters.Add(new ParameterDefinition(module.TypeSystem.Boolean));
                    il.InsertBefore(instruction, il.Create(OpCodes.Ldc_I4_0));
                    instruction.Operand = withStrict;
                }
                // (c) last_rows_affected() came from the old native interop; core SQLite has changes().
                var text = instruction.Operand as string;
                if (text != null && text.Contains("last_rows_affected()"))
                {
                    instruction.Operand = text.Replace("last_rows_affected()", "changes()");
                }
            }
        }

        // (b) The provider manifest gains the store types text, numeric and date, and GetEdmType reads them
        // as varchar, decimal and datetime.
        MethodDefinition getEdmType = module.GetType("System.Data.SQLite.EF6.SQLiteProviderManifest").Methods.First(m => m.Name == "GetEdmType");
        ILProcessor edmIl = getEdmType.Body.GetILProcessor();
        MethodReference equality = module.ImportReference(typeof(string).GetMethod("op_Equality", new[] { typeof(string), typeof(string) }));
        Instruction next = getEdmType.Body.Instructions.First(i => i.OpCode == OpCodes.Stloc_0).Next;
        foreach (string[] alias in new[] { new[] { "text", "varchar" }, new[] { "numeric", "decimal" }, new[] { "date", "datetime" } })
        {
            Instruction first = edmIl.Create(OpCodes.Ldloc_0);
            edmIl.InsertBefore(next, first);
            edmIl.InsertBefore(next, edmIl.Create(OpCodes.Ldstr, alias[0]));
            edmIl.InsertBefore(next, edmIl.Create(OpCodes.Call, equality));
            edmIl.InsertBefore(next, edmIl.Create(OpCodes.Brfalse, next));
            edmIl.InsertBefore(next, edmIl.Create(OpCodes.Ldstr, alias[1]));
            edmIl.InsertBefore(next, edmIl.Create(OpCodes.Stloc_0));
            next = first;
        }
        var manifest = (EmbeddedResource)module.Resources.First(r => r.Name == ManifestName);
        string xml = Encoding.UTF8.GetString(manifest.GetResourceData()).Replace("</Types>", AddedTypes.TrimStart());
        module.Resources.Remove(manifest);
        module.Resources.Add(new EmbeddedResource(ManifestName, manifest.Attributes, Encoding.UTF8.GetBytes(xml)));
        module.Attributes &= ~ModuleAttributes.StrongNameSigned;
        module.Write(args[1]);
    }
}
