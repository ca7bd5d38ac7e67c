/*
 * Declares the WCF service contract from which KEdMetin builds its com channel. Each method maps
 * to one SOAP action named after the operation, with a matching Response reply action. The
 * contract requires a session, and most operations register object[] as a known type so that
 * object-typed parameters and results can carry arrays. KEdMetin adapts COM variants to these
 * signatures, for example turning a DBNull into new object[] { "" } before calling Generic or
 * AS_DataRequest.
 */
namespace KEdMetinBD.ServiceReference {
    using System;
    
    
    /// <summary>
    /// SessionMode.Required means the binding must support sessions, so each channel carries its
    /// own session on the server; KEdMetin's reconnect path therefore replays ProgramLogin on every
    /// new channel.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKEdMetinWCF", SessionMode=global::System.ServiceModel.SessionMode.Required)]
    public interface IKEdMetinWCF {
        
        /// <summary>
        /// ServiceKnownType(object[]) lets object-typed values such as Delta, OwnerData and the
        /// result be serialized when they hold object arrays.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKEdMetinWCF/AS_ApplyUpdatesResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        /// <summary>
        /// Params is typed object[] here but object in the COM-facing AS_GetRecords, which wraps
        /// single values into a one-element array before calling.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/AS_GetRecords", ReplyAction="http://kactus/IKEdMetinWCF/AS_GetRecordsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/AS_DataRequest", ReplyAction="http://kactus/IKEdMetinWCF/AS_DataRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        /// <summary>
        /// Unlike the other object-returning operations, this one declares no known type.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKEdMetinWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/AS_GetParams", ReplyAction="http://kactus/IKEdMetinWCF/AS_GetParamsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/AS_RowRequest", ReplyAction="http://kactus/IKEdMetinWCF/AS_RowRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/AS_Execute", ReplyAction="http://kactus/IKEdMetinWCF/AS_ExecuteResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        /// <summary>
        /// Returns the login status as an int, with data and error text as out parameters;
        /// InicializaServer treats a return of 1 as a failed login.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/ProgramLogin", ReplyAction="http://kactus/IKEdMetinWCF/ProgramLoginResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        /// <summary>
        /// Generic, GenerarRMT, AsignaEmpresa and EjecutarSQL take their input as an object array,
        /// which the wrapper casts from the COM variant.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/Generic", ReplyAction="http://kactus/IKEdMetinWCF/GenericResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        /// <summary>
        /// Returns a plain DateTime, so no known type is declared.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKEdMetinWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/ActualizarSalidas", ReplyAction="http://kactus/IKEdMetinWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        /// <summary>
        /// pDataOUT is an out parameter, so the reply message carries the array back, and the
        /// wrapper copies it to its COM out parameter.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKEdMetinWCF/BuscarPathProgramaArregloResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/GenerarRMT", ReplyAction="http://kactus/IKEdMetinWCF/GenerarRMTResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/AsignaEmpresa", ReplyAction="http://kactus/IKEdMetinWCF/AsignaEmpresaResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        /// <summary>
        /// Returns an int result plus an out array and an out error string. The wrapper copies both
        /// outputs to its COM out parameters and retries this call once after reconnecting.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdMetinWCF/EjecutarSQL", ReplyAction="http://kactus/IKEdMetinWCF/EjecutarSQLResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
