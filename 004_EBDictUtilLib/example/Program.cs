using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EBDictUtilLib;

// Example caller of EBDictUtilLib: imports a DSL file (.dsl or .dsl.dz) into a user dictionary
// beside it, then opens EditInfoDialog to edit that dictionary's information.
// Usage: mono DslImportExample.exe words.dsl
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.WriteLine("Usage: DslImportExample <file.dsl|file.dsl.dz>");
            return;
        }
        var dictionary = new EBLibCLR.Dictionary();
        dictionary.InitializeDictionary();
        var helper = new DSLHelper(dictionary);
        Dictionary<string, string> config = helper.ParseDSL(args[0], false);
        string encoding = new[] { "utf-16", "utf-8", "ascii" }[int.Parse(config["Encoding"])];
        string output = config["Output_Path"].Replace('\\', System.IO.Path.DirectorySeparatorChar);
        helper.ImportFromDSLText(args[0], output, encoding, config["Name"], 1, 4);
        Console.WriteLine("{0}: {1} entries -> {2}", config["Name"], helper.Count, output);
        Console.WriteLine("Pick {0} with the dialog's \"...\" button to edit its information.", output);
        Application.Run(new EditInfoDialog(dictionary, false));
    }
}
