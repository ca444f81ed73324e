// The host's part: plays Word and its add-in runtime (the stand-ins in stubs/Office), starts DorveRo as Office
// would, prints the ribbon that loaded and the add-in's online state, then shuts the add-in down.
using System;
using System.Collections.Generic;
using ElbeZo_Office_Plugin_Library.Synchronization;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;

static class Program {
    static void Main() {
        var word = new Microsoft.Office.Interop.Word.Application();
        AddInBase addIn = AddInBase.Start(typeof(DorveRo.ThisAddIn).Assembly, word);

        foreach (RibbonBase ribbon in addIn.Ribbons) {
            foreach (RibbonTab tab in ribbon.Tabs) {
                Console.WriteLine($"Tab \"{tab.Label}\"");
                foreach (RibbonGroup group in tab.Groups) {
                    Console.WriteLine($"  Group \"{group.Label}\"" + (group.Visible ? "" : " (hidden)"));
                    Print(group.Items, "    ");
                }
            }
        }
        Console.WriteLine("Online: " + BackgroundUpdate.Ribbon.Online);

        addIn.Stop();
        Console.WriteLine("Add-in shut down");
    }

    static void Print(IEnumerable<RibbonControl> controls, string indent) {
        foreach (RibbonControl control in controls) {
            if (control is RibbonBox box) {
                Print(box.Items, indent);
            }
            else if (!(control is RibbonSeparator)) {
                Console.WriteLine($"{indent}{control.GetType().Name} \"{control.Label}\"" + (control.Image != null ? " with image" : ""));
            }
        }
    }
}
