/*
 * Stamps a "page / total" label onto every page of a PDF with iTextSharp, driven entirely by four
 * command-line arguments: action code, input path, output path and margin. Only action code 0 does
 * any work; any other code exits with -1. For action 0, a PdfReader opens the input and a
 * PdfStamper writes to the output file. Each page gets a right-aligned label near its bottom-right
 * corner, placed inward by the margin. The stamper is then closed before the reader, and the
 * process exits 0.
 */
using System;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text;

namespace CybeNix
{
    class CybeNixMain
    {
        static void Main(string[] args)
        {
            Console.WriteLine("JALRITIX PDF MANIPULATOR LAUNCHED IN CONSOLE MODE FOR DEBUG");

            // DIAGNOSTIC PURPOSES
            if (args.Length == 1)
            {
                Console.WriteLine("1 argument detected: " + args[0]);
            }
            else if (args.Length == 2)
            {
                Console.WriteLine("2 arguments detected: " + args[0] + ", " + args[1]);
            }
            else if (args.Length == 3)
            {
                Console.WriteLine("3 arguments detected: " + args[0] + ", " + args[1] + ", " + args[2]);
            }
            else if (args.Length == 4)
            {
                Console.WriteLine("4 arguments detected: " + args[0] + ", " + args[1] + ", " + args[2] + ", " + args[3]);
            }

            // hard validation criterion
            // there need to be at least 4 arguments in the input to support usage via command line dynamic invocation
            if (args.Length < 4)
            {
                Console.WriteLine("Error, you must pass at least four (4) arguments");
                Console.WriteLine("Arguments :");
                Console.WriteLine("[0] : Chosen action");
                Console.WriteLine("[1] : Input PDF path");
                Console.WriteLine("[2] : Output PDF path");
                Console.WriteLine("[3] : Margin size");

                Environment.Exit(-1);
            }

            // byte.Parse throws on text that is not a number from 0 to 255, and nothing catches it
            // here.
            byte actionCode = byte.Parse(args[0]);

            // ACTION 0 - write page numbers
            if (actionCode == 0)
            {
                // Backslashes become the platform separator, so Windows-style paths also resolve
                // on Unix; on Windows the path is unchanged.
                string INPUT_PDF_PATH = args[1].Replace('\\', Path.DirectorySeparatorChar);

                string OUTPUT_PDF_PATH = args[2].Replace('\\', Path.DirectorySeparatorChar);

                Console.WriteLine("The parsed input path is: " + INPUT_PDF_PATH);
                Console.WriteLine("The parsed output path is: " + OUTPUT_PDF_PATH);

                PdfReader reader = new PdfReader(INPUT_PDF_PATH);
                Console.WriteLine("PdfReader object created successfully");
                
                reader.SelectPages("1-" + reader.NumberOfPages.ToString());
                Console.WriteLine("The PdfReader selected pages 1 to " + reader.NumberOfPages.ToString());

                PdfStamper stamper = null;

                try
                {
                    // FileMode.Create overwrites an existing output file. Only IOException is
                    // caught and turned into exit code -1; other exceptions propagate.
                    stamper = new PdfStamper(reader, new FileStream(OUTPUT_PDF_PATH, FileMode.Create));
                    Console.WriteLine("PdfStamper object created successfully");
                }
                catch (IOException e)
                {
                    Console.WriteLine(e.Message);
                    Environment.Exit(-1);
                }

                PdfContentByte cb;

                int n = reader.NumberOfPages;

                int MARGIN = int.Parse(args[3]);

                //A4 size paper, width 595 units, height 842 units
                int width = 595;
                // Baseline offset from the page bottom before the margin is added. The width above
                // is fixed and not read from the page.
                int vPosition = 16;

                Console.WriteLine("Starting to write page numers...");
                for (int i = 1; i <= n; i++)
                {
                    cb = stamper.GetOverContent(i);

                    // Right bottom
                    int hPosition = width - (int)Math.Floor(MARGIN * 2.85);
                    int newVPosition = vPosition + (int)Math.Floor(MARGIN * 2.85);

                    iTextSharp.text.Font FONT = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 8);

                    // Writes, for example, "3 / 12" on page 3 of 12, with no rotation, ending at
                    // hPosition because of right alignment.
                    ColumnText.ShowTextAligned(cb, Element.ALIGN_RIGHT, new Phrase(i.ToString() + " / " + n.ToString(), FONT), hPosition, newVPosition, 0);
                }

                Console.WriteLine("Page numbers written succesfully.");

                Console.WriteLine("Closing the PdfStamper");
                // Closing the stamper is what writes the finished output. It happens while the
                // reader it depends on is still open.
                stamper.Close();
                Console.WriteLine("PdfStamper closed");

                Console.WriteLine("Closing the PdfReader");
                reader.Close();
                Console.WriteLine("PdfReader closed");

                // Exit with 0 code on success
                Environment.Exit(0);
            }
            else
            {
                Console.WriteLine("DEFAULT CASE DETECTED. MAKE SURE ARGS[4] IS THE WANTED NUMBER.");
                Environment.Exit(-1);
            }
        }
    }
}
