using Minerex.West.DraftingAssistant.Utilities.Interfaces;


namespace Minerex.West.DraftingAssistant.InstallShield
{
    //The purpose of these interfaces is to enable mocking and testing. Should_A.The key to why they are needed is because they are the essential effects that will happen from
    //the install sequence. Currently there is an InstallShield specific dependency in the install sequence where the actual effect occurs, we need to abstract this dependency
    //away so that we can test what is really going on it Drafting's own sequence.

    public enum ProductEnvironment
    {
        /// <summary>
        /// Production comes first, so it is the default(ProductEnvironment) value and matches the
        /// default set in Program.
        /// </summary>
        Production,
        QA,
        Development
    }

    public class WebClientWrapper : IWebclient
    {
        System.Net.WebClient webClient;
        public WebClientWrapper()
        {
            webClient = new System.Net.WebClient();
        }
        public void DownloadFile(string url, string fileName)
        {
            // DownloadFile blocks until the file is written, so the file exists
            // when this method returns.
            lock (webClient)
            {
                webClient.DownloadFile(new System.Uri(url),fileName);
            }
        }

       
    }

    public interface IWebclient
    {
        void DownloadFile(string url, string fileName);
    }




    /// <summary>
    /// Always reports true without looking at the path.
    /// </summary>
    public class FileSystemWrapper : IFileSystem
    {
        public bool DirExists(string path)
        {
            
            return true;
        }
    }

    public interface IFileSystem
    {
        bool DirExists(string path);
    }
}
