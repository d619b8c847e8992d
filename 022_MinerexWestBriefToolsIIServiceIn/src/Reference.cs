/*
 * Defines a SOAP client for a remote adapter service, together with the XML-serializable data
 * classes exchanged with it. APAdapterService exposes nine operations, each in a blocking form and
 * as a Begin/End asynchronous pair. Every form forwards one request object by operation name to
 * the base SoapHttpClientProtocol, which serializes it as a document-literal wrapped message and
 * deserializes the reply. Eight operations return IndexResponse, which carries Collection records
 * that hold Document records, which in turn hold Citation entries. crackCitations takes a
 * CitatorRequest and returns a CitatorResponse of CitationInfo entries. Both response types expose
 * statusCode and statusMessage, which APAdapterServiceWrapper reads in its HandleReturn overloads.
 */
namespace Minerex.West.BriefToolsII.ServiceIntegration {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    
    /// <summary>
    /// Each public operation hands its single request object to the base class by operation name.
    /// The base class reads the attributes on the matching method to build the SOAP envelope, posts
    /// it to Url and maps the reply back to the declared return type. This class sets no Url,
    /// credentials or proxy itself, because APAdapterServiceWrapper does that in its constructors.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="APAdapterServiceSoapBinding", Namespace="http://ap.adapter.example")]
    public class APAdapterService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The empty string sends an empty SOAPAction header. Literal use with the Wrapped style
        /// places the request object inside an element named after the operation, as an element
        /// named after the C# parameter, so renaming the parameter changes the XML that is sent.
        /// IsNullable on the return lets a nil element deserialize to null, so a caller can receive
        /// a null IndexResponse.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ap.adapter.example", ResponseNamespace="http://ap.adapter.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("getRelationshipsReturn", IsNullable=true)]
        public IndexResponse getRelationships([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] GetRelationshipsRequest indexAPGetRelationshipsRequest) {
            // Invoke blocks until the reply arrives. It finds this method's attribute metadata
            // through the name string, which must match the method name exactly. A SOAP fault from
            // the service surfaces as a SoapException thrown from this call.
            object[] results = this.Invoke("getRelationships", new object[] {
                        indexAPGetRelationshipsRequest});
            // Index 0 holds the return value, and the cast matches the type the deserializer
            // produced from the return attribute above.
            return ((IndexResponse)(results[0]));
        }
        
        /// <summary>
        /// Starts the same exchange without blocking. callback runs when the exchange completes,
        /// and asyncState comes back as the AsyncState of the returned IAsyncResult.
        /// </summary>
        public System.IAsyncResult BegingetRelationships(GetRelationshipsRequest indexAPGetRelationshipsRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getRelationships", new object[] {
                        indexAPGetRelationshipsRequest}, callback, asyncState);
        }
        
        /// <summary>
        /// Takes the IAsyncResult returned by BegingetRelationships and blocks if the call has not
        /// finished yet. A fault or transport error raised during the call is thrown here, not in
        /// the Begin method.
        /// </summary>
        public IndexResponse EndgetRelationships(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((IndexResponse)(results[0]));
        }
        
        /// <summary>
        /// Uses the same attribute pattern as getRelationships, and every operation below does too:
        /// only the operation name and the return element name differ.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ap.adapter.example", ResponseNamespace="http://ap.adapter.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("addCollectionsReturn", IsNullable=true)]
        public IndexResponse addCollections([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] AddCollectionsRequest indexAPAddCollectionsRequest) {
            // Sends an AddCollectionsRequest under the operation name addCollections, and the
            // reply's status pair can go through HandleReturn(IndexResponse).
            object[] results = this.Invoke("addCollections", new object[] {
                        indexAPAddCollectionsRequest});
            return ((IndexResponse)(results[0]));
        }
        
        /// <summary>
        /// Each Begin method in this class returns immediately, and its End method returns the same
        /// type as the blocking form.
        /// </summary>
        public System.IAsyncResult BeginaddCollections(AddCollectionsRequest indexAPAddCollectionsRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("addCollections", new object[] {
                        indexAPAddCollectionsRequest}, callback, asyncState);
        }
        
        public IndexResponse EndaddCollections(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((IndexResponse)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ap.adapter.example", ResponseNamespace="http://ap.adapter.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("updateRelationshipsReturn", IsNullable=true)]
        public IndexResponse updateRelationships([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] UpdateRelationshipsRequest indexAPUpdateRelationshipsRequest) {
            // The request types for updateRelationships, updateCollections and addCollections
            // carry identical fields, so only the operation name in this string and the fixed
            // parameter type tell the service which of the three is meant.
            object[] results = this.Invoke("updateRelationships", new object[] {
                        indexAPUpdateRelationshipsRequest});
            return ((IndexResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginupdateRelationships(UpdateRelationshipsRequest indexAPUpdateRelationshipsRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("updateRelationships", new object[] {
                        indexAPUpdateRelationshipsRequest}, callback, asyncState);
        }
        
        public IndexResponse EndupdateRelationships(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((IndexResponse)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ap.adapter.example", ResponseNamespace="http://ap.adapter.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("updateCollectionsReturn", IsNullable=true)]
        public IndexResponse updateCollections([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] UpdateCollectionsRequest indexAPUpdateCollectionsRequest) {
            // The Collection array travels whole in one message, with nested Document and Citation
            // records included.
            object[] results = this.Invoke("updateCollections", new object[] {
                        indexAPUpdateCollectionsRequest});
            return ((IndexResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginupdateCollections(UpdateCollectionsRequest indexAPUpdateCollectionsRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("updateCollections", new object[] {
                        indexAPUpdateCollectionsRequest}, callback, asyncState);
        }
        
        public IndexResponse EndupdateCollections(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((IndexResponse)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ap.adapter.example", ResponseNamespace="http://ap.adapter.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("getDocumentsReturn", IsNullable=true)]
        public IndexResponse getDocuments([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] GetDocumentsRequest indexAPGetDocumentsRequest) {
            // IndexResponse has no document array of its own, so any Document records in this
            // reply arrive inside Collection.documents.
            object[] results = this.Invoke("getDocuments", new object[] {
                        indexAPGetDocumentsRequest});
            return ((IndexResponse)(results[0]));
        }
        
        public System.IAsyncResult BegingetDocuments(GetDocumentsRequest indexAPGetDocumentsRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getDocuments", new object[] {
                        indexAPGetDocumentsRequest}, callback, asyncState);
        }
        
        public IndexResponse EndgetDocuments(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((IndexResponse)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ap.adapter.example", ResponseNamespace="http://ap.adapter.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("crackCitationsReturn", IsNullable=true)]
        public CitatorResponse crackCitations([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CitatorRequest citatorAPRequest) {
            // crackCitations is the one operation whose reply is a CitatorResponse, so its result
            // goes through HandleReturn(CitatorResponse) rather than the IndexResponse overload.
            object[] results = this.Invoke("crackCitations", new object[] {
                        citatorAPRequest});
            return ((CitatorResponse)(results[0]));
        }
        
        public System.IAsyncResult BegincrackCitations(CitatorRequest citatorAPRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("crackCitations", new object[] {
                        citatorAPRequest}, callback, asyncState);
        }
        
        public CitatorResponse EndcrackCitations(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Casts to CitatorResponse, unlike every other End method in this class.
            return ((CitatorResponse)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ap.adapter.example", ResponseNamespace="http://ap.adapter.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("deleteDocumentsReturn", IsNullable=true)]
        public IndexResponse deleteDocuments([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] DeleteDocumentsRequest indexAPDeleteDocumentsRequest) {
            // Sends only document IDs and a user ID, yet an IndexResponse still comes back, with
            // statusCode and statusMessage available to HandleReturn.
            object[] results = this.Invoke("deleteDocuments", new object[] {
                        indexAPDeleteDocumentsRequest});
            return ((IndexResponse)(results[0]));
        }
        
        public System.IAsyncResult BegindeleteDocuments(DeleteDocumentsRequest indexAPDeleteDocumentsRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("deleteDocuments", new object[] {
                        indexAPDeleteDocumentsRequest}, callback, asyncState);
        }
        
        public IndexResponse EnddeleteDocuments(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((IndexResponse)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ap.adapter.example", ResponseNamespace="http://ap.adapter.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("getCollectionsReturn", IsNullable=true)]
        public IndexResponse getCollections([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] GetCollectionsRequest indexAPGetCollectionsRequest) {
            // Sends only a user ID, and the reply's Collection array is the whole payload.
            object[] results = this.Invoke("getCollections", new object[] {
                        indexAPGetCollectionsRequest});
            return ((IndexResponse)(results[0]));
        }
        
        public System.IAsyncResult BegingetCollections(GetCollectionsRequest indexAPGetCollectionsRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getCollections", new object[] {
                        indexAPGetCollectionsRequest}, callback, asyncState);
        }
        
        public IndexResponse EndgetCollections(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((IndexResponse)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ap.adapter.example", ResponseNamespace="http://ap.adapter.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("deleteCollectionsReturn", IsNullable=true)]
        public IndexResponse deleteCollections([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] DeleteCollectionsRequest indexAPDeleteCollectionsRequest) {
            // Follows the same shape as deleteDocuments, with collection IDs in place of document
            // IDs.
            object[] results = this.Invoke("deleteCollections", new object[] {
                        indexAPDeleteCollectionsRequest});
            return ((IndexResponse)(results[0]));
        }
        
        public System.IAsyncResult BegindeleteCollections(DeleteCollectionsRequest indexAPDeleteCollectionsRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("deleteCollections", new object[] {
                        indexAPDeleteCollectionsRequest}, callback, asyncState);
        }
        
        public IndexResponse EnddeleteCollections(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((IndexResponse)(results[0]));
        }
    }
    
    /// <summary>
    /// The classes below are plain public fields mapped by XmlSerializer, and XmlType places each
    /// of them in the service namespace. A string field marked IsNullable writes an xsi:nil element
    /// when it is null, instead of leaving the element out.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class GetRelationshipsRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string userID;
        
        /// <summary>
        /// An XmlElement attribute on an array writes one citations element per item with no
        /// enclosing element, so the array's order is the order on the wire.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("citations", IsNullable=true)]
        public Citation[] citations;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class Citation {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string citation;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string citationType;
        
        /// <summary>
        /// rank is a value type, so it is always written, and a missing element reads back as 0.
        /// </summary>
        public int rank;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class DeleteCollectionsRequest {
        
        /// <summary>
        /// Each ID in the array becomes its own collectionIDs element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("collectionIDs", IsNullable=true)]
        public string[] collectionIDs;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string userID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class GetCollectionsRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string userID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class DeleteDocumentsRequest {
        
        [System.Xml.Serialization.XmlElementAttribute("documentIDs", IsNullable=true)]
        public string[] documentIDs;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string userID;
    }
    
    /// <summary>
    /// This is the element type of CitatorResponse.citationInfos. Here citationType is an int,
    /// while the Citation sent in a CitatorRequest carries citationType as a string.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class CitationInfo {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string keyciteFlag;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string citationID;
        
        public int citationType;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string jurisDate;
        
        /// <summary>
        /// parallelCitations and titles are written as flat repeated elements, like the other
        /// arrays in this file.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("parallelCitations", IsNullable=true)]
        public string[] parallelCitations;
        
        [System.Xml.Serialization.XmlElementAttribute("titles", IsNullable=true)]
        public string[] titles;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string citation;
        
        /// <summary>
        /// normalizedCite and rank read back as false and 0 when absent, so a missing value cannot
        /// be told apart from a real false or 0.
        /// </summary>
        public bool normalizedCite;
        
        public int rank;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pubID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class CitatorResponse {
        
        [System.Xml.Serialization.XmlElementAttribute("citationInfos", IsNullable=true)]
        public CitationInfo[] citationInfos;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string statusMessage;
        
        /// <summary>
        /// statusCode is an int that reads back as 0 when the reply omits it. HandleReturn passes
        /// it, together with statusMessage, to HandleCodes.
        /// </summary>
        public int statusCode;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string monitorURL;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string reportURL;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class CitatorRequest {
        
        /// <summary>
        /// keyciteFlagRequest is a value type, so it is always serialized, as false unless it has
        /// been set.
        /// </summary>
        public bool keyciteFlagRequest;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string userID;
        
        [System.Xml.Serialization.XmlElementAttribute("citations", IsNullable=true)]
        public Citation[] citations;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class GetDocumentsRequest {
        
        [System.Xml.Serialization.XmlElementAttribute("collectionIDs", IsNullable=true)]
        public string[] collectionIDs;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string userID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class UpdateCollectionsRequest {
        
        [System.Xml.Serialization.XmlElementAttribute("collections", IsNullable=true)]
        public Collection[] collections;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string userID;
    }
    
    /// <summary>
    /// Collection nests Document records, which nest Citation entries, so an add or update request
    /// can carry a whole tree in one message.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class Collection {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string collectionID;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string collectionIndexOriginatorName;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string collectionName;
        
        [System.Xml.Serialization.XmlElementAttribute("documents", IsNullable=true)]
        public Document[] documents;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string collectionIndexOriginator;
        
        /// <summary>
        /// DateTime fields are value types written as xs:dateTime, so an unset field is sent as
        /// DateTime.MinValue rather than left out.
        /// </summary>
        public System.DateTime collectionLastIndexedDate;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class Document {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string documentAuthor;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string documentID;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string documentName;
        
        public int documentSize;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string documentErrorMessage;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string documentIncludeFlag;
        
        /// <summary>
        /// The error code and error message sit on each Document, apart from the top-level
        /// statusCode in IndexResponse.
        /// </summary>
        public int documentErrorCode;
        
        public System.DateTime documentCreatedDate;
        
        public System.DateTime documentLastIndexedDate;
        
        public System.DateTime documentModifiedDate;
        
        /// <summary>
        /// A Document's citations reuse the same Citation type that getRelationships and
        /// crackCitations requests send.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("documentCitations", IsNullable=true)]
        public Citation[] documentCitations;
    }
    
    /// <summary>
    /// Has the same fields as AddCollectionsRequest and UpdateCollectionsRequest. The type only
    /// decides which operation accepts it, since each method's parameter type is fixed.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class UpdateRelationshipsRequest {
        
        [System.Xml.Serialization.XmlElementAttribute("collections", IsNullable=true)]
        public Collection[] collections;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string userID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class AddCollectionsRequest {
        
        [System.Xml.Serialization.XmlElementAttribute("collections", IsNullable=true)]
        public Collection[] collections;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string userID;
    }
    
    /// <summary>
    /// Returned by eight of the nine operations. collections is its only payload field, alongside
    /// the status pair.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ap.adapter.example")]
    public class IndexResponse {
        
        [System.Xml.Serialization.XmlElementAttribute("collections", IsNullable=true)]
        public Collection[] collections;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string statusMessage;
        
        /// <summary>
        /// A missing statusCode element yields 0, and HandleCodes receives that 0 the same way as a
        /// code the service sent.
        /// </summary>
        public int statusCode;
    }
}
