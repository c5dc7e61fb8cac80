namespace Pelrivel.PelrivelChicagoApi {
    
    
    /// <summary>
    /// Client of the invoicing operator's SOAP 1.1 API (rpc/encoded), with the methods this
    /// program calls. Its Url is set by Core.InitializeApiEndpoint.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="PelrivelBinding", Namespace="https://secure.pelrivel.com/")]
    public partial class PelrivelService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://secure.pelrivel.com/server_time", RequestNamespace="https://secure.pelrivel.com/", ResponseNamespace="https://secure.pelrivel.com/")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string server_time() {
            object[] results = this.Invoke("server_time", new object[] {});
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://secure.pelrivel.com/invoice_put_finvoice", RequestNamespace="https://secure.pelrivel.com/", ResponseNamespace="https://secure.pelrivel.com/")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public InvoiceStatus invoice_put_finvoice(ApiKeys api_keys, FinvoiceTrx finvoice) {
            object[] results = this.Invoke("invoice_put_finvoice", new object[] {
                        api_keys,
                        finvoice});
            return ((InvoiceStatus)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://secure.pelrivel.com/invoice_put_file", RequestNamespace="https://secure.pelrivel.com/", ResponseNamespace="https://secure.pelrivel.com/")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public FileStatus[] invoice_put_file(ApiKeys api_keys, FileAttachment file) {
            object[] results = this.Invoke("invoice_put_file", new object[] {
                        api_keys,
                        file});
            return ((FileStatus[])(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://secure.pelrivel.com/invoice_list_inbound_between_dates", RequestNamespace="https://secure.pelrivel.com/", ResponseNamespace="https://secure.pelrivel.com/")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public InboundInvoiceParamsOutC[] invoice_list_inbound_between_dates(ApiKeys api_keys, string start_date, string end_date) {
            object[] results = this.Invoke("invoice_list_inbound_between_dates", new object[] {
                        api_keys,
                        start_date,
                        end_date});
            return ((InboundInvoiceParamsOutC[])(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://secure.pelrivel.com/invoice_list_inbound_accepted_between_dates", RequestNamespace="https://secure.pelrivel.com/", ResponseNamespace="https://secure.pelrivel.com/")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public InboundInvoiceParamsOutC[] invoice_list_inbound_accepted_between_dates(ApiKeys api_keys, string start_date, string end_date) {
            object[] results = this.Invoke("invoice_list_inbound_accepted_between_dates", new object[] {
                        api_keys,
                        start_date,
                        end_date});
            return ((InboundInvoiceParamsOutC[])(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://secure.pelrivel.com/invoice_list_inbound_without_marking_seen", RequestNamespace="https://secure.pelrivel.com/", ResponseNamespace="https://secure.pelrivel.com/")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public InboundInvoiceParamsOutC[] invoice_list_inbound_without_marking_seen(ApiKeys api_keys, string limit) {
            object[] results = this.Invoke("invoice_list_inbound_without_marking_seen", new object[] {
                        api_keys,
                        limit});
            return ((InboundInvoiceParamsOutC[])(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://secure.pelrivel.com/inbound_invoice_show", RequestNamespace="https://secure.pelrivel.com/", ResponseNamespace="https://secure.pelrivel.com/")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public InboundInvoiceParamsOutC inbound_invoice_show(ApiKeys api_keys, string id, bool attachments, string format) {
            object[] results = this.Invoke("inbound_invoice_show", new object[] {
                        api_keys,
                        id,
                        attachments,
                        format});
            return ((InboundInvoiceParamsOutC)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://secure.pelrivel.com/get_invoice_image_as_format", RequestNamespace="https://secure.pelrivel.com/", ResponseNamespace="https://secure.pelrivel.com/")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public FileAttachment[] get_invoice_image_as_format(ApiKeys api_keys, string id, string format) {
            object[] results = this.Invoke("get_invoice_image_as_format", new object[] {
                        api_keys,
                        id,
                        format});
            return ((FileAttachment[])(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://secure.pelrivel.com/mark_as_seen", RequestNamespace="https://secure.pelrivel.com/", ResponseNamespace="https://secure.pelrivel.com/")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string mark_as_seen(ApiKeys api_keys, string[] ids) {
            object[] results = this.Invoke("mark_as_seen", new object[] {
                        api_keys,
                        ids});
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://secure.pelrivel.com/invoice_list_between_dates", RequestNamespace="https://secure.pelrivel.com/", ResponseNamespace="https://secure.pelrivel.com/")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public InvoiceParamsOutC[] invoice_list_between_dates(ApiKeys api_keys, string start_date, string end_date, int direction) {
            object[] results = this.Invoke("invoice_list_between_dates", new object[] {
                        api_keys,
                        start_date,
                        end_date,
                        direction});
            return ((InvoiceParamsOutC[])(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://secure.pelrivel.com/invoice_show", RequestNamespace="https://secure.pelrivel.com/", ResponseNamespace="https://secure.pelrivel.com/")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public InvoiceParamsOutC invoice_show(ApiKeys api_keys, string id, bool attachments, string format) {
            object[] results = this.Invoke("invoice_show", new object[] {
                        api_keys,
                        id,
                        attachments,
                        format});
            return ((InvoiceParamsOutC)(results[0]));
        }
    }
}
