/*
 * Runs a built PDF page-numbering program through the dotnet host and checks its exit codes,
 * standard output and result file. MakePdf supplies input PDFs, Run launches the program with each
 * argument as a separate entry, and PdfReader inspects what it wrote.
 */
using System.Diagnostics;
using System.IO;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Xunit;

public class CybeNixTests
{
    static (int Code, string Output) Run(params string[] args)
    {
        // Standard error is not captured.
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(System.AppContext.BaseDirectory, "CybeNix.dll"));
        foreach (var arg in args) start.ArgumentList.Add(arg);
        using var process = Process.Start(start);
        // Reading the output before WaitForExit keeps the child from blocking on a full pipe.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output);
    }

    static string MakePdf(int pages)
    {
        string path = Path.GetTempFileName();
        var document = new Document(PageSize.A4);
        PdfWriter.GetInstance(document, new FileStream(path, FileMode.Create));
        document.Open();
        for (int i = 1; i <= pages; i++) { document.NewPage(); document.Add(new Paragraph("page " + i)); }
        document.Close();
        return path;
    }

    [Fact]
    public void WritesPageNumbersAtBottomRight()
    {
        string output = Path.GetTempFileName();
        // paths written with Windows separators, as the calling program passes them
        string input = MakePdf(3).Replace(Path.DirectorySeparatorChar, '\\');
        Assert.Equal(0, Run("0", input, output.Replace(Path.DirectorySeparatorChar, '\\'), "10").Code);

        var reader = new PdfReader(output);
        Assert.Equal(3, reader.NumberOfPages);
        for (int i = 1; i <= 3; i++)
        {
            string content = Encoding.ASCII.GetString(reader.GetPageContent(i));
            // Requires a text matrix with vertical offset 44, then a font selection, then the
            // string shown by Tj; page 2 must contain "(2 / 3)Tj".
            Assert.Matches(@" 44 Tm\s[^T]*Tf\s\(" + i + @" / 3\)Tj", content);
        }
    }

    [Fact]
    public void RefusesBadArguments()
    {
        var (code, output) = Run("0", "in.pdf", "out.pdf");
        // Masking to the low byte matches -1 both on Windows and on Unix, where it arrives as 255.
        Assert.Equal(255, code & 255); // exit code -1
        Assert.Contains("you must pass at least four (4) arguments", output);

        (code, output) = Run("1", "in.pdf", "out.pdf", "10");
        Assert.Equal(255, code & 255); // exit code -1
        Assert.Contains("DEFAULT CASE DETECTED", output);

        (code, output) = Run("0", MakePdf(1), Path.Combine(Path.GetTempPath(), "missing-folder", "out.pdf"), "10");
        Assert.Equal(255, code & 255); // exit code -1
        Assert.Contains("Could not find a part of the path", output);
    }
}
