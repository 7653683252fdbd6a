namespace BRANELOR.Cyrarex.PreKey
{
    /// <summary>
    /// Keyword, section and entry names of the model keywords, as written in keyword files and in
    /// the keyword syntax definitions.
    /// </summary>
    internal static class ModelKeywordDefinitions
    {
        public const string ATXPEAK = "ATXPEAK";
        public const string BASE = "BASE";
        public const string COHESION = "COHESION";
        public const string DCDU = "DCDU";
        public const string DEPTH = "DEPTH";
        public const string DP = "DP";
        public const string DR = "DR";
        public const string DY = "DY";
        public const string ELEMENT = "ELEMENT";
        public const string END_NODE_VARIATION = "END_NODE_VARIATION";
        public const string END_POINT_VARIATION = "END_POINT_VARIATION";
        public const string FMPC = "FMPC";
        public const string GAMMA = "GAMMA";
        public const string GAMMA_PRIME = "GAMMA_PRIME";
        public const string INTERMEDIATE = "INTERMEDIATE";
        public const string LAMBDA = "LAMBDA";
        public const string MODEL_ELEMENT_SET = "MODEL_ELEMENT_SET";
        public const string MU = "MU";
        public const string PEAK = "PEAK";
        public const string PHASE_ANGLE = "PHASE_ANGLE";
        public const string PHI = "PHI";
        public const string PROJECTED_DISTANCE = "PROJECTED_DISTANCE";
        public const string PSGAP = "PSGAP";
        public const string PU = "PU";
        public const string PYCURVE = "PYCURVE";
        public const string PYFACTOR = "PYFACTOR";
        public const string PYNON = "PYNON";
        public const string PYNON_DEFAULT = "PYNON_DEFAULT";
        public const string PYPEAK = "PYPEAK";
        public const string PYPEAK_DEFAULT = "PYPEAK_DEFAULT";
        public const string RAMP_FACTOR = "RAMP_FACTOR";
        public const string RANGE = "RANGE";
        public const string RANGE_STEP = "RANGE_STEP";
        public const string RANGE_TO = "RANGE_TO";
        public const string RATIOPULT = "RATIOPULT";
        public const string RATIOTULT = "RATIOTULT";
        public const string SET_NAME = "SET_NAME";
        public const string SET_NAME_LIST = "SET_NAME_LIST";
        public const string SGAP_DEFAULT = "SGAP_DEFAULT";
        public const string SGAP_MODE = "SGAP_MODE";
        public const string SGAP_OFFSET = "SGAP_OFFSET";
        public const string SGAP_P = "SGAP_P";
        public const string SGAP_P_LIMIT = "SGAP_P_LIMIT";
        public const string SGAP_Y = "SGAP_Y";
        public const string SGAP_Y_LIMIT = "SGAP_Y_LIMIT";
        public const string SGAP_Z = "SGAP_Z";
        public const string SMALL_GAP_AREA = "SMALL_GAP_AREA";
        public const string STRUCTURAL_TYPE_NAME = "STRUCTURAL_TYPE_NAME";
        public const string TANMUAPPX = "TANMUAPPX";
        public const string TANPHI = "TANPHI";
        public const string TANPSI = "TANPSI";
        public const string TZPEAK = "TZPEAK";
        public const string UCLU = "UCLU";
        public const string VARIATION_BY_BRANCH_NAME = "VARIATION_BY_BRANCH_NAME";
        public const string YSGAP = "YSGAP";
        public const string YULT = "YULT";
        public const string ZSGAP = "ZSGAP";
    }
}
