/*
 * Plain holder pairing an agreement version number with its URL.
 */
namespace NordaVan.Albevex.Tracking.Eula
{
    public class EulaData
    {
        public int Version { get; set; }

        public string URL { get; set; }
    }
}
