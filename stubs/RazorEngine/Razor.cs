// Stands in for the RazorEngine library (not served): only Razor.Parse<T>(template, model).
// System.Web.Razor (package Microsoft.AspNet.Razor) parses the template and generates a class,
// CodeDom compiles it, and the class writes the HTML with Model set to the given model.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Razor;
using Microsoft.CSharp;
using System.CodeDom.Compiler;

namespace RazorEngine
{
    public static class Razor
    {
        public static string Parse<T>(string template, T model)
        {
            var host = new RazorEngineHost(new CSharpRazorCodeLanguage())
            {
                DefaultBaseClass = "RazorEngine.TemplateBase<" + typeof(T).FullName + ">",
                DefaultNamespace = "RazorEngine.Generated",
                DefaultClassName = "Template"
            };
            host.NamespaceImports.Add("System");
            host.NamespaceImports.Add("System.Linq");
            var code = new RazorTemplateEngine(host).GenerateCode(new StringReader(template)).GeneratedCode;
            var references = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.Location != "").Select(a => a.Location);
            var result = new CSharpCodeProvider().CompileAssemblyFromDom(new CompilerParameters(references.ToArray()) { GenerateInMemory = true }, code);
            if (result.Errors.HasErrors)
            {
                throw new InvalidOperationException(result.Errors.Cast<CompilerError>().First(e => !e.IsWarning).ToString());
            }
            var instance = (TemplateBase<T>)Activator.CreateInstance(result.CompiledAssembly.GetType("RazorEngine.Generated.Template"));
            instance.Model = model;
            instance.Execute();
            return instance.Output.ToString();
        }
    }

    public abstract class TemplateBase<T>
    {
        public T Model { get; set; }

        public StringBuilder Output { get; } = new StringBuilder();

        public abstract void Execute();

        public void Write(object value)
        {
            // Only the markup characters: Mono's WebUtility.HtmlEncode also turns Cyrillic into entities.
            Output.Append(Convert.ToString(value).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;"));
        }

        public void WriteLiteral(string value)
        {
            Output.Append(value);
        }
    }
}
