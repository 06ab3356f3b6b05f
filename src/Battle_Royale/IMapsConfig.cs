/*
 * Contract that fills a start description with the default map or with a map chosen by index.
 */
namespace Battle_Royale
{
    public interface IMapsConfig
    {
        void Initialize();
        void FillDefaultMap(Boot.StartDesc desc);
        void FillMap(Boot.StartDesc desc, int index);
    }
}
