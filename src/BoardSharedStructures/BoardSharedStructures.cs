using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using BoardSilverlightSharedStructures;

namespace BoardSharedStructures {
    #region Authentication Type
    /// <summary>
    /// Type of authentication
    /// </summary>
    [DataContract]
    public enum AUTHTYPE
    {
        /// <summary>
        /// Zero is the default of an uninitialised AUTHTYPE, so unset values read as Unknown.
        /// </summary>
        [Description("Please selecte Authentication Mode")]
        Unknown = 0,
        [Description("Basic Authentication")]
        BASIC = 1,
        [Description("NTLM Authentication")]
        NTLM = 2,
        [Description("Parameter-based Authenticaton")]
        ParamsBased = 3
    }
    #endregion

    #region Anti Collision - Workflow
    #region BEAM LAYOUT
    /// <summary>
    /// Normal is 0, so an unset BlockAppearance reads as Normal.
    /// </summary>
    public enum BlockAppearance {
        [Description("Normal")]
        Normal,
        [Description("Checkbox")]
        Checkbox,
        [Description("Button")]
        Button,
        /// <summary>
        /// AsText shares Normal's value, so the two compare equal. Enum.ToString may return either
        /// name.
        /// </summary>
        [Description("Normal")]
        AsText = Normal
    };
    #endregion

    #region Adjust Ratio
    /// <summary>
    /// Values are explicit, so reordering members keeps stored numbers stable. Fit is 0 and the
    /// default.
    /// </summary>
    public enum AdjustRatioStrategy {
        Fit = 0,
        UniformBasedOnWidth = 1,
        UniformToFit = 2,
        /// <summary>
        /// Enforce and mantain the aspect ratio when you resize a block
        /// </summary>
        LockAspectRatio = 3
    }
    #endregion

    #region BEAM
    /// <summary>
    /// Values are implicit, so Observed is 0 and the default, while None is 3.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public enum BeamBlockType {
        [Description("Observed")]
        Observed,
        [Description("Covariate")]
        Covariate,
        [Description("Attribute")]
        Attribute,
        [Description("None")]
        None
    }

    public enum BeamFileType {
        XLS,
        BMP
    }

    /// <summary>
    /// Competition is 0 and therefore the default.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public enum BeamGlobalMethod {
        [Description("Competition")]
        Competition,
        [Description("Naive Seasonal")]
        NaiveSeasonal,
        [Description("Naive Normal")]
        NaiveNormal
    }

    /// <summary>
    /// Values are implicit, running from IdsiARX as 0 to HoltWinters as 12. Inserting a member
    /// shifts every later number.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public enum BeamOutputType {
        [UIVisibility(false)]
        [Description("IdsiARX")]
        IdsiARX,
        [Description("IdsiARX.Smooth")]
        IdsiARXSmooth,
        [Description("IdsiARX.Intermittent")]
        IdsiARXIntermittent,
        [Description("IdsiARX.Discontinued")]
        IdsiARXDiscontinued,
        [Description("Outliers")]
        Outlier,
        [UIVisibility(false)]
        [Description("Labelling")]
        Labelling,
        [Description("Interval Lower")]
        IntervalLower,
        [Description("Interval Upper")]
        IntervalUpper,
        [Description("MASE")]
        MASE,
        [Description("MAE")]
        MAE,
        [Description("MAPE")]
        MAPE,
        [UIVisibility(false)]
        [Description("ModelInfo")]
        ModelInfo,
        [Description("Holt-Winters")]
        HoltWinters,
    }
    #endregion


    #region Connectors
    /// <summary>
    ///Type of Call that the user wants to perform
    /// </summary>
    [DataContract]
    public enum BoardConnectorOperationType {

        /// <summary>
        /// It is marked EnumMember, so the data contract serializer writes it by name.
        /// </summary>
        [EnumMember]
        NewConnection,

        /// <summary>
        /// Create a new Query on top of the current source connection
        /// </summary>
        [EnumMember]
        NewQuery
    };

    /// <summary>
    ///Type of Call that the user wants to perform
    /// </summary>
    [DataContract]
    public enum BoardConnectorExtractionType {
        /// <summary>
        ///Board consumes a number of OData source endpoints
        /// </summary>
        [EnumMember]
        OData = 0,

        /// <summary>
        ///Board consumes a number of REST styled source endpoints
        /// </summary>
        [EnumMember]
        REST = 1,

        /// <summary>
        ///Board consumes Salesforce
        /// </summary>
        [EnumMember]
        Salesforce = 2,

        /// <summary>
        ///Board consumes Yahoo
        /// </summary>
        [EnumMember]
        Yahoo = 3,

        /// <summary>
        ///Board consumes Google BigQuery
        /// </summary>
        [EnumMember]
        GoogleBigQuery = 4,
    }
    #endregion
    #endregion

}
