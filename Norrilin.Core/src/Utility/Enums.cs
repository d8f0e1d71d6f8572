/*
 * Groups the enumerations used by thermal calculator inputs and stored documents as nested types
 * of one class.
 */
namespace Norrilin.Core.Utility
{
    public class Enums
    {
        public Enums()
        {
        }

        public enum Direction
        {
            Up,
            Down
        }

        public enum SurfaceType
        {
            Wall,
            Roof,
            Floor
        }

        public enum InsideCondition
        {
            LiquidMetal,
            AirGas
        }

        public enum OutsideCondition
        {
            CrudeSteel,
            PaintedSteel,
            StainlessSteel
        }

        /// <summary>
        /// Undefined is the first member, so default(StoredDocumentType) and an unset field are
        /// Undefined.
        /// </summary>
        public enum StoredDocumentType
        {
            Undefined,
			PublicDocument,
            SafetyDatasheet,
            TechnicalDatasheet,
            InstallationGuideline,
			ThermalCalculation
        }
    }
}
