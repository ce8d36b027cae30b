/*
 * Contract for opening a PDF given its file name.
 */
namespace Ralsarex.ZalviDex.Services
{
    public interface IPDFOpener
    {
        void LaunchPDF(string filename);
    }
}
