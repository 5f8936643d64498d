/*
 * Defines one static entity prototype ID for the miner statue building, built from a fixed string.
 */
using Mafi.Core.Entities.Static;

namespace MinerStatueMOD
{
    /// <summary>Prototype identifiers used by this mod.</summary>
    internal static class Ids
    {
        public static class Buildings
        {
            /// <summary>
            /// Static readonly, so this ID is created once and shared by every reference.
            /// </summary>
            public static readonly StaticEntityProto.ID MinerStatue =
                new StaticEntityProto.ID("MinerStatue");
        }
    }
}
