/*
 * Defines an enum of six values, numbered zero to five in order.
 */
namespace MuckTurrets
{
    public enum Upgradeables
    {
        Iron,
        Gold,
        Mithril,
        Adamantite,
        Obamium,
        /// <summary>
        /// Being declared last, Chunkium has the highest underlying value, five.
        /// </summary>
        Chunkium

    }
}
