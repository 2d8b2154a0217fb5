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

        /// <summary>
        /// /compileall clears the image folder of an earlier build and parses the data models again; /compilecheck (as the
        /// service starts it) then builds the data model's Visual Studio project there, its server start in compile-check
        /// mode running /compile as a child process, and keeps the rest of the image folder /compileall stamped.
        /// </summary>
        [Fact]
        public void CompileAllClearsTheImageFolder_CompileCheckBuildsTheDataModelProject()
        {
            string metaData = EngineHost.Folders("vs");
            string folder = Project("namespace Sales { public class Script { } }");
            // As Studio's "Add Visual Studio project" adds it to the data model's Visual Studio folder.
            var product = new galrarix.Schema.Product.Item("VSP", "VSP");
            var include = new galrarix.Schema.IncludeFile.Item(product, "Sales.csproj", "Sales.csproj") { category = galrarix.Schema.IncludeFile.Category.CSharpProject, fileName = "Sales.csproj" };
            include.DirectorySet(folder);
            include.lastModified = File.GetLastWriteTime(folder + "Sales.csproj");
            Assert.True(product.includeFiles.hierarchy.FindCode(galrarix.Schema.IncludeFile.FolderCategory.System_VisualStudio.ToString(), out var vs, out _));
            vs.nodes.Add(new galrarix.Schema.Hierarchy.Node(include));
            product.Save(metaData + "VSP.meta");
            EngineHost.ConnectionLocalSet("VSP", "jalranex_vs");   // enabled; the check stops before any database access
            string image = galrarix.Core.environment.directory.metaDataBinaryImage;
            Directory.CreateDirectory(image);
            File.WriteAllText(image + "VSP_Sales.dll", "");   // a build left by an earlier version
            Assert.Equal(0, ApplicationsTests.Run("/compileall"));
            Assert.False(File.Exists(image + "VSP_Sales.dll"));
            Assert.True(File.Exists(image + "VSP_Image.bin"));
            File.WriteAllText(image + "kept.txt", "");
            Assert.Equal(0, ApplicationsTests.Run("/compilecheck"));
            Assert.True(File.Exists(image + "kept.txt"));   // the folder of the current version stamp stays (the service reads it meanwhile)
            Assert.Equal("Sales", System.Reflection.AssemblyName.GetAssemblyName(image + "VSP_Sales.dll").Name);
        }
    }

    /// <summary>/task from the program's start on the SALES data model's deployed task: the switch's sign-in, TaskFind, the run and its exit code.</summary>
    public partial class SchedulerTaskTests
    {
        [Fact]
        public void TaskSwitch_RunsTheDeployedTask()
        {
            Gateway();
            File.Delete(Path.Combine(_folder, "Deployed.txt"));
            EngineHost.AppDirectorySet();
            Assert.Equal(0, ApplicationsTests.Run("/task", "Tests.Deployed", "user:ana", "password:s3cret-Pass"));
            Assert.StartsWith("3:", File.ReadAllText(Path.Combine(_folder, "Deployed.txt")));
        }
    }
}
