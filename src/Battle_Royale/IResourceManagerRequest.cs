/*
 * Handle for a resource manager request, released through Dispose.
 */
namespace Battle_Royale
{
    public interface IResourceManagerRequest
    {
        void Dispose();
    }
}
