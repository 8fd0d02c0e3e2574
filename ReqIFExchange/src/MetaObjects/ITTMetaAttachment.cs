/*
 * An identified attachment with a local file path and an upload file name.
 */
namespace ReqIFExchange.MetaObjects
{
    public interface ITTMetaAttachment : ITTMetaObjectWithID
    {
        string LocalFilePath { get; }
        string UploadFilename { get; }
    }
}
