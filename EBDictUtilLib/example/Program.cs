using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EBDictUtilLib;

// Example caller of EBDictUtilLib: imports a DSL file (.dsl or .dsl.dz) into a user dictionary
// beside it, then opens EditInfoDialog twice: to create a new user dictionary, then to edit
// that dictionary's information.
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
        string input = System.IO.Path.GetFullPath(args[0]);
        var dictionary = new EBLibCLR.Dictionary();
        dictionary.InitializeDictionary();
        var helper = new DSLHelper(dictionary);
        Dictionary<string, string> config = helper.ParseDSL(input, false);
        string encoding = new[] { "utf-16", "utf-8", "ascii" }[int.Parse(config["Encoding"])];
        string output = config["Output_Path"].Replace('\\', System.IO.Path.DirectorySeparatorChar);
        helper.ImportFromDSLText(input, output, encoding, config["Name"], 1, 4);
        Console.WriteLine("{0}: {1} entries -> {2}", config["Name"], helper.Count, output);
        Console.WriteLine("Create a user dictionary: type a new .ebd name with the dialog's \"...\" button, then OK.");
        Application.Run(new EditInfoDialog(dictionary, true));
        Console.WriteLine("Edit its information: pick that .ebd with \"...\", change a field, then OK.");
        Application.Run(new EditInfoDialog(dictionary, false));
    }
}
