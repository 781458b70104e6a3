/*
 * Plain data record for one file kept in the cloud, with its key and its encryption and
 * compression choices.
 */
namespace ralvario
{
    public class CloudFile
    {
        public string filename;
        public string key;
        public bool encrypt;
        public bool compress;
        public string password;
        public string body;
        public int days;
    }
}
