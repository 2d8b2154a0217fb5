using System;
using System.IO;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// /compile as server start-up runs it for a product's Visual Studio project (006 Server.Item
    /// StartupCompileVisualStudioProjects): the project in its IncludeFiles\&lt;item id&gt;\ folder, compile.log beside it, the
    /// DLL named after the project looked for in bin\Release.
    /// </summary>
    public class ApplicationsCompileTests
    {
        static string Project(string source)
        {
            // The caller's Windows path form (MONO_IOMAP maps it here).
            string folder = Path.Combine(Path.GetTempPath(), "jxvs" + Guid.NewGuid().ToString("N")) + "\\IncludeFiles\\" + Guid.NewGuid() + "\\";
            Directory.CreateDirectory(folder);
            File.WriteAllText(folder + "Sales.cs", source);
            File.WriteAllText(folder + "Sales.csproj", "<Project ToolsVersion=\"4.0\" DefaultTargets=\"Build\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">"
                + "<PropertyGroup><Configuration>Release</Configuration><OutputType>Library</OutputType><AssemblyName>Sales</AssemblyName>"
                + "<TargetFrameworkVersion>v4.0</TargetFrameworkVersion><OutputPath>bin\\Release\\</OutputPath></PropertyGroup>"
                + "<ItemGroup><Reference Include=\"System\" /><Compile Include=\"Sales.cs\" /></ItemGroup>"
                + "<Import Project=\"$(MSBuildToolsPath)\\Microsoft.CSharp.targets\" /></Project>");
            return folder;
        }

        [Fact]
        public void CompileBuildsTheProjectDll()
        {
            string folder = Project("namespace Sales { public class Script { public int Rows() { return 3; } } }");
            Assert.Equal(0, ApplicationsTests.Run("/compile", folder + "Sales.csproj", folder + "compile.log"));
            Assert.True(File.Exists(folder + "bin\\Release\\Sales.dll"));
        }

        [Fact]
        public void CompileErrorGivesMinus7AndTheLogNamesIt()
        {
            string folder = Project("namespace Sales { public class Script { public int Rows() { return \"3\"; } } }");
            Assert.Equal(-7, ApplicationsTests.Run("/compile", folder + "Sales.csproj", folder + "compile.log"));
            Assert.Contains("CS0029", File.ReadAllText(folder + "compile.log"));
        }
    }
}
