#pragma warning disable 1591

namespace KRlInBioBD.ServiceReference {
    
    
    /// <summary>
    /// GeneratedCode marks the interface as tool output. ConfigurationName is the name a
    /// configuration endpoint uses to refer to this contract. SessionMode.Required needs a
    /// sessionful binding, so each channel the wrapper opens is its own session, and a new channel
    /// after a reconnect starts a new one.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKRlInBioWCF", SessionMode=global::System.ServiceModel.SessionMode.Required)]
    public interface IKRlInBioWCF {
        
        /// <summary>
        /// Action and ReplyAction must equal the service's values for this operation, or the
        /// service cannot match the request. ServiceKnownType(object[]) lets the serializer carry
        /// object arrays inside the object-typed parameters and results.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKRlInBioWCF/AS_ApplyUpdatesResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        /// <summary>
        /// Params is ref object[] here while the COM side takes ref object, so the wrapper wraps
        /// single values into an array before calling.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/AS_GetRecords", ReplyAction="http://kactus/IKRlInBioWCF/AS_GetRecordsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/AS_DataRequest", ReplyAction="http://kactus/IKRlInBioWCF/AS_DataRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        /// <summary>
        /// Takes no parameters and, unlike the operations around it, declares no ServiceKnownType.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKRlInBioWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/AS_GetParams", ReplyAction="http://kactus/IKRlInBioWCF/AS_GetParamsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/AS_RowRequest", ReplyAction="http://kactus/IKRlInBioWCF/AS_RowRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/AS_Execute", ReplyAction="http://kactus/IKRlInBioWCF/AS_ExecuteResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        /// <summary>
        /// Returns an int status together with an output array and error text. Out parameters
        /// travel only in the reply message, while ref parameters such as OwnerData above travel
        /// both ways.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/ProgramLogin", ReplyAction="http://kactus/IKRlInBioWCF/ProgramLoginResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/Generic", ReplyAction="http://kactus/IKRlInBioWCF/GenericResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        /// <summary>
        /// BuscarFechaServidor and ActualizarSalidas use only DateTime and string values, and carry
        /// no ServiceKnownType attribute.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKRlInBioWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/ActualizarSalidas", ReplyAction="http://kactus/IKRlInBioWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKRlInBioWCF/BuscarPathProgramaArregloResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/GenerarRMT", ReplyAction="http://kactus/IKRlInBioWCF/GenerarRMTResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/AsignaEmpresa", ReplyAction="http://kactus/IKRlInBioWCF/AsignaEmpresaResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        /// <summary>
        /// Has the same shape as ProgramLogin: an input array goes in, and an int status, an output
        /// array and error text come back.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKRlInBioWCF/EjecutarSQL", ReplyAction="http://kactus/IKRlInBioWCF/EjecutarSQLResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}

#pragma warning restore 1591
