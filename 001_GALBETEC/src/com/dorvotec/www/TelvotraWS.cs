/*
 * Client proxy for a SOAP web service, built on SoapHttpClientProtocol. Each of the ten operations
 * comes as a blocking method plus a Begin/End pair. The blocking method passes its arguments to
 * Invoke as an object array, in the order of the operation's parameters, and the serializer turns
 * the reply into an object array whose first element is the return value, cast to the declared
 * type. Begin sends the same request without blocking, and End, given the IAsyncResult from the
 * matching Begin, waits for the reply and returns that value. The only setting made here is Url.
 */
namespace GALBETEC.com.dorvotec.www {
    
    
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these members; the binding attribute names
    /// the SOAP binding and the XML namespace of the request and response elements.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="TelvotraWSSoap", Namespace="http://www.dorvotec.com/TelvotraWS")]
    public class TelvotraWS : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Sets the default endpoint; callers can assign Url again before a call to reach another
        /// server.
        /// </summary>
        public TelvotraWS() {
            this.Url = "http://www.dorvotec.com/TelvotraWS/TelvotraWS.asmx";
        }
        
        /// <summary>
        /// Document/literal wrapped: the request body is an element named after the operation, with
        /// one child element per parameter, and the attribute also fixes the SOAPAction header. The
        /// int is read from the wrapped response, and the cast throws if that value is missing or
        /// of another type.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.dorvotec.com/TelvotraWS/AppVersion", RequestNamespace="http://www.dorvotec.com/TelvotraWS", ResponseNamespace="http://www.dorvotec.com/TelvotraWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int AppVersion(bool[] isIntl) {
            object[] results = this.Invoke("AppVersion", new object[] {
                        isIntl});
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Starts AppVersion without blocking; callback runs when the reply arrives, and asyncState
        /// is handed back through the IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginAppVersion(bool[] isIntl, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AppVersion", new object[] {
                        isIntl}, callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult from BeginAppVersion; it blocks until the reply is in and
        /// rethrows any error the call raised.
        /// </summary>
        public int EndAppVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Same wrapped form as AppVersion but returns a string, and a null result passes through
        /// the cast as null without error.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.dorvotec.com/TelvotraWS/ApplicationDownloadUrl", RequestNamespace="http://www.dorvotec.com/TelvotraWS", ResponseNamespace="http://www.dorvotec.com/TelvotraWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ApplicationDownloadUrl(bool[] isIntl) {
            object[] results = this.Invoke("ApplicationDownloadUrl", new object[] {
                        isIntl});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of ApplicationDownloadUrl, to be completed with
        /// EndApplicationDownloadUrl.
        /// </summary>
        public System.IAsyncResult BeginApplicationDownloadUrl(bool[] isIntl, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ApplicationDownloadUrl", new object[] {
                        isIntl}, callback, asyncState);
        }
        
        public string EndApplicationDownloadUrl(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The parameter is called AppVersion1 in C#, but the XmlElement attribute sends it as an
        /// element named AppVersion. The arguments go in the order of the object array, so a call
        /// with 3 sends AppVersion 3 followed by isIntl.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.dorvotec.com/TelvotraWS/CurrentPackageVersion", RequestNamespace="http://www.dorvotec.com/TelvotraWS", ResponseNamespace="http://www.dorvotec.com/TelvotraWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int CurrentPackageVersion([System.Xml.Serialization.XmlElementAttribute("AppVersion")] int AppVersion1, bool[] isIntl) {
            object[] results = this.Invoke("CurrentPackageVersion", new object[] {
                        AppVersion1,
                        isIntl});
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Packs the same two arguments in the same order as CurrentPackageVersion, so the
        /// asynchronous request matches the blocking one.
        /// </summary>
        public System.IAsyncResult BeginCurrentPackageVersion(int AppVersion1, bool[] isIntl, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CurrentPackageVersion", new object[] {
                        AppVersion1,
                        isIntl}, callback, asyncState);
        }
        
        public int EndCurrentPackageVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Same request shape as CurrentPackageVersion, with AppVersion1 sent as AppVersion; only
        /// the operation name and the SOAPAction differ.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.dorvotec.com/TelvotraWS/CurrentResourceVersion", RequestNamespace="http://www.dorvotec.com/TelvotraWS", ResponseNamespace="http://www.dorvotec.com/TelvotraWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int CurrentResourceVersion([System.Xml.Serialization.XmlElementAttribute("AppVersion")] int AppVersion1, bool[] isIntl) {
            object[] results = this.Invoke("CurrentResourceVersion", new object[] {
                        AppVersion1,
                        isIntl});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginCurrentResourceVersion(int AppVersion1, bool[] isIntl, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CurrentResourceVersion", new object[] {
                        AppVersion1,
                        isIntl}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes CurrentResourceVersion and casts the first element of the result array to int.
        /// </summary>
        public int EndCurrentResourceVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// The return attribute declares the body as base64Binary, so the zip bytes arrive
        /// base64-encoded in the XML and the serializer decodes them into the byte array; the whole
        /// archive is held in memory.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.dorvotec.com/TelvotraWS/GetCurrentPackageZip", RequestNamespace="http://www.dorvotec.com/TelvotraWS", ResponseNamespace="http://www.dorvotec.com/TelvotraWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetCurrentPackageZip([System.Xml.Serialization.XmlElementAttribute("AppVersion")] int AppVersion1, bool[] isIntl) {
            object[] results = this.Invoke("GetCurrentPackageZip", new object[] {
                        AppVersion1,
                        isIntl});
            return ((byte[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetCurrentPackageZip(int AppVersion1, bool[] isIntl, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCurrentPackageZip", new object[] {
                        AppVersion1,
                        isIntl}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the decoded bytes of the reply started by BeginGetCurrentPackageZip.
        /// </summary>
        public byte[] EndGetCurrentPackageZip(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
        
        /// <summary>
        /// Counterpart of GetCurrentPackageZip for the resource archive, with the same base64
        /// handling and the same renaming of AppVersion1.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.dorvotec.com/TelvotraWS/GetCurrentResourceZip", RequestNamespace="http://www.dorvotec.com/TelvotraWS", ResponseNamespace="http://www.dorvotec.com/TelvotraWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetCurrentResourceZip([System.Xml.Serialization.XmlElementAttribute("AppVersion")] int AppVersion1, bool[] isIntl) {
            object[] results = this.Invoke("GetCurrentResourceZip", new object[] {
                        AppVersion1,
                        isIntl});
            return ((byte[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetCurrentResourceZip(int AppVersion1, bool[] isIntl, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCurrentResourceZip", new object[] {
                        AppVersion1,
                        isIntl}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the decoded resource archive of the reply started by BeginGetCurrentResourceZip.
        /// </summary>
        public byte[] EndGetCurrentResourceZip(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
        
        /// <summary>
        /// Sends two strings, two XML fragments and a token. The XmlNode arguments are written into
        /// the request as literal XML rather than escaped text, and the service answers with a
        /// bool.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.dorvotec.com/TelvotraWS/UploadData", RequestNamespace="http://www.dorvotec.com/TelvotraWS", ResponseNamespace="http://www.dorvotec.com/TelvotraWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadData(string PartnerID, string AssessmentID, System.Xml.XmlNode CompanyResults, System.Xml.XmlNode SurveyResults, string Token) {
            object[] results = this.Invoke("UploadData", new object[] {
                        PartnerID,
                        AssessmentID,
                        CompanyResults,
                        SurveyResults,
                        Token});
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// The argument order here must match UploadData, because the array is serialized by
        /// position against that operation's parameters.
        /// </summary>
        public System.IAsyncResult BeginUploadData(string PartnerID, string AssessmentID, System.Xml.XmlNode CompanyResults, System.Xml.XmlNode SurveyResults, string Token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadData", new object[] {
                        PartnerID,
                        AssessmentID,
                        CompanyResults,
                        SurveyResults,
                        Token}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes UploadData and returns the service's bool answer.
        /// </summary>
        public bool EndUploadData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Like UploadData, but with a promotion code in the first position and a third XML
        /// fragment for partner results.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.dorvotec.com/TelvotraWS/UploadData2", RequestNamespace="http://www.dorvotec.com/TelvotraWS", ResponseNamespace="http://www.dorvotec.com/TelvotraWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadData2(string PromoCode, System.Xml.XmlNode PartnerResults, System.Xml.XmlNode CompanyResults, System.Xml.XmlNode SurveyResults, string Token) {
            object[] results = this.Invoke("UploadData2", new object[] {
                        PromoCode,
                        PartnerResults,
                        CompanyResults,
                        SurveyResults,
                        Token});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginUploadData2(string PromoCode, System.Xml.XmlNode PartnerResults, System.Xml.XmlNode CompanyResults, System.Xml.XmlNode SurveyResults, string Token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadData2", new object[] {
                        PromoCode,
                        PartnerResults,
                        CompanyResults,
                        SurveyResults,
                        Token}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes UploadData2 and returns the service's bool answer.
        /// </summary>
        public bool EndUploadData2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Sends CompanyID, ZipCode and Token as three string elements and returns the response
        /// content as an XmlNode, leaving its interpretation to the caller.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.dorvotec.com/TelvotraWS/DownloadCompany", RequestNamespace="http://www.dorvotec.com/TelvotraWS", ResponseNamespace="http://www.dorvotec.com/TelvotraWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode DownloadCompany(string CompanyID, string ZipCode, string Token) {
            object[] results = this.Invoke("DownloadCompany", new object[] {
                        CompanyID,
                        ZipCode,
                        Token});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public System.IAsyncResult BeginDownloadCompany(string CompanyID, string ZipCode, string Token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DownloadCompany", new object[] {
                        CompanyID,
                        ZipCode,
                        Token}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes DownloadCompany and returns the XmlNode taken from the reply.
        /// </summary>
        public System.Xml.XmlNode EndDownloadCompany(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <summary>
        /// The result is deserialized into a DataSet from the schema and data carried in the
        /// response.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.dorvotec.com/TelvotraWS/GetComparisonData", RequestNamespace="http://www.dorvotec.com/TelvotraWS", ResponseNamespace="http://www.dorvotec.com/TelvotraWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetComparisonData(string Token) {
            object[] results = this.Invoke("GetComparisonData", new object[] {
                        Token});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public System.IAsyncResult BeginGetComparisonData(string Token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetComparisonData", new object[] {
                        Token}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the DataSet of the reply started by BeginGetComparisonData; errors from the call
        /// surface here.
        /// </summary>
        public System.Data.DataSet EndGetComparisonData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
    }

}
