/*
 * Starts the Windows Forms application. The optional first command-line argument is handed to
 * Form1 as its selected file, or null if there is none, before the form runs.
 */
using System;
using System.Windows.Forms;
using FTD2XX_NET;

namespace PELVONIX
{
    class main
    {

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            String filename = null;
            if(args.Length>0){
                filename = args[0];
            }
            
            PELVONIX.GUI.Form1 form = new PELVONIX.GUI.Form1();
            form.SelectedFile = filename;
            Application.Run(form);
        }
    }
}
