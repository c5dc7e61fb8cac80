namespace Pelrivel.PelrivelChicagoApi {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ApiKeys {
        
        private string user_api_keyField;
        
        private string vendor_api_keyField;
        
        private string company_uuidField;
        
        private string client_versionField;
        
        public string user_api_key {
            get {
                return this.user_api_keyField;
            }
            set {
                this.user_api_keyField = value;
            }
        }
        
        public string vendor_api_key {
            get {
                return this.vendor_api_keyField;
            }
            set {
                this.vendor_api_keyField = value;
            }
        }
        
        public string company_uuid {
            get {
                return this.company_uuidField;
            }
            set {
                this.company_uuidField = value;
            }
        }
        
        public string client_version {
            get {
                return this.client_versionField;
            }
            set {
                this.client_versionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlTestInvoiceStatus {
        
        private string statusField;
        
        private string customer_nameField;
        
        private string customer_bidField;
        
        private string currencyField;
        
        private string date_dueField;
        
        private string customer_ovtField;
        
        private string dateField;
        
        private string bank_accountField;
        
        private string invoice_nrField;
        
        private string sum_taxField;
        
        private string sumField;
        
        private string reference_nrField;
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string customer_name {
            get {
                return this.customer_nameField;
            }
            set {
                this.customer_nameField = value;
            }
        }
        
        public string customer_bid {
            get {
                return this.customer_bidField;
            }
            set {
                this.customer_bidField = value;
            }
        }
        
        public string currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        public string date_due {
            get {
                return this.date_dueField;
            }
            set {
                this.date_dueField = value;
            }
        }
        
        public string customer_ovt {
            get {
                return this.customer_ovtField;
            }
            set {
                this.customer_ovtField = value;
            }
        }
        
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public string bank_account {
            get {
                return this.bank_accountField;
            }
            set {
                this.bank_accountField = value;
            }
        }
        
        public string invoice_nr {
            get {
                return this.invoice_nrField;
            }
            set {
                this.invoice_nrField = value;
            }
        }
        
        public string sum_tax {
            get {
                return this.sum_taxField;
            }
            set {
                this.sum_taxField = value;
            }
        }
        
        public string sum {
            get {
                return this.sumField;
            }
            set {
                this.sumField = value;
            }
        }
        
        public string reference_nr {
            get {
                return this.reference_nrField;
            }
            set {
                this.reference_nrField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlTestStatus {
        
        private string statusField;
        
        private string xml_formatField;
        
        private XmlTestInvoiceStatus[] invoicesField;
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string xml_format {
            get {
                return this.xml_formatField;
            }
            set {
                this.xml_formatField = value;
            }
        }
        
        public XmlTestInvoiceStatus[] invoices {
            get {
                return this.invoicesField;
            }
            set {
                this.invoicesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class CountryParamsOut {
        
        private string statusField;
        
        private string codeField;
        
        private string nameField;
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class InvoiceDeliveryAddressIn {
        
        private string countryField;
        
        private string post_officeField;
        
        private string address2Field;
        
        private string post_codeField;
        
        private string stateField;
        
        private string nameField;
        
        private string address1Field;
        
        public string country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        public string post_office {
            get {
                return this.post_officeField;
            }
            set {
                this.post_officeField = value;
            }
        }
        
        public string address2 {
            get {
                return this.address2Field;
            }
            set {
                this.address2Field = value;
            }
        }
        
        public string post_code {
            get {
                return this.post_codeField;
            }
            set {
                this.post_codeField = value;
            }
        }
        
        public string state {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string address1 {
            get {
                return this.address1Field;
            }
            set {
                this.address1Field = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class CustomerParamsInC {
        
        private string phoneField;
        
        private string countryField;
        
        private string post_officeField;
        
        private string address2Field;
        
        private string bidField;
        
        private string post_codeField;
        
        private string customer_typeField;
        
        private string stateField;
        
        private string gsmField;
        
        private string langField;
        
        private string ovtField;
        
        private string contact_pField;
        
        private string nameField;
        
        private string customer_nrField;
        
        private string address1Field;
        
        private string emailField;
        
        public string phone {
            get {
                return this.phoneField;
            }
            set {
                this.phoneField = value;
            }
        }
        
        public string country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        public string post_office {
            get {
                return this.post_officeField;
            }
            set {
                this.post_officeField = value;
            }
        }
        
        public string address2 {
            get {
                return this.address2Field;
            }
            set {
                this.address2Field = value;
            }
        }
        
        public string bid {
            get {
                return this.bidField;
            }
            set {
                this.bidField = value;
            }
        }
        
        public string post_code {
            get {
                return this.post_codeField;
            }
            set {
                this.post_codeField = value;
            }
        }
        
        public string customer_type {
            get {
                return this.customer_typeField;
            }
            set {
                this.customer_typeField = value;
            }
        }
        
        public string state {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        public string gsm {
            get {
                return this.gsmField;
            }
            set {
                this.gsmField = value;
            }
        }
        
        public string lang {
            get {
                return this.langField;
            }
            set {
                this.langField = value;
            }
        }
        
        public string ovt {
            get {
                return this.ovtField;
            }
            set {
                this.ovtField = value;
            }
        }
        
        public string contact_p {
            get {
                return this.contact_pField;
            }
            set {
                this.contact_pField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string customer_nr {
            get {
                return this.customer_nrField;
            }
            set {
                this.customer_nrField = value;
            }
        }
        
        public string address1 {
            get {
                return this.address1Field;
            }
            set {
                this.address1Field = value;
            }
        }
        
        public string email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class InvoiceSellerInformationIn {
        
        private string phoneField;
        
        private string nameField;
        
        private string emailField;
        
        public string phone {
            get {
                return this.phoneField;
            }
            set {
                this.phoneField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ItemsInC {
        
        private string priceField;
        
        private double amountField;
        
        private string unit_typeField;
        
        private string item_codeField;
        
        private string sum_taxField;
        
        private string definitionField;
        
        private double taxField;

        private double discountField;
        
        private string sumField;
        
        private string dataField;
        
        private string subjectField;

        public string price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
        
        public double amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        public string unit_type {
            get {
                return this.unit_typeField;
            }
            set {
                this.unit_typeField = value;
            }
        }
        
        public string item_code {
            get {
                return this.item_codeField;
            }
            set {
                this.item_codeField = value;
            }
        }
        
        public string sum_tax {
            get {
                return this.sum_taxField;
            }
            set {
                this.sum_taxField = value;
            }
        }
        
        public string definition {
            get {
                return this.definitionField;
            }
            set {
                this.definitionField = value;
            }
        }
        
        public double tax {
            get {
                return this.taxField;
            }
            set {
                this.taxField = value;
            }
        }
        
        public int position {
            get; set;
        }

        public double discount {
            get {
                return this.discountField;
            }
            set {
                this.discountField = value;
            }
        }
        
        public string sum {
            get {
                return this.sumField;
            }
            set {
                this.sumField = value;
            }
        }
        
        public string data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public string subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class RouteDisable {
        
        private bool paperField;
        
        private bool relayField;
        
        private bool emailField;
        
        public bool paper {
            get {
                return this.paperField;
            }
            set {
                this.paperField = value;
            }
        }
        
        public bool relay {
            get {
                return this.relayField;
            }
            set {
                this.relayField = value;
            }
        }
        
        public bool email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class InvoiceParamsInC {
        
        private string company_interestField;
        
        private string customer_pelrivel_idField;
        
        private string delivery_dateField;
        
        private PostalAddressParamsIn company_postalField;
        
        private string payment_termsField;

        private bool require_signField;

        private string notesField;
        
        private string currencyField;
        
        private string date_dueField;
        
        private RouteDisable disabled_routesField;
        
        private ItemsInC[] itemsField;
        
        private string dateField;
        
        private string company_websiteField;

        private string langField;
        
        private string delivery_typeField;
        
        private string invoice_nrField;
        
        private string company_reminderField;
        
        private InvoiceSellerInformationIn invoice_seller_informationField;
        
        private string company_paper_feeField;
        
        private string sum_taxField;
        
        private CustomerParamsInC customerField;
        
        private string work_order_nrField;
        
        private string order_nrField;
        
        private BankAccountParamsIn[] bank_accountsField;
        
        private FileAttachment[] attachmentsField;
        
        private string company_referenceField;

        private string sumField;
        
        private string company_commentField;
        
        private string dataField;
        
        private InvoiceDeliveryAddressIn invoice_delivery_addressField;
        
        private string reference_nrField;
        
        private string customer_referenceField;
        
        public string company_interest {
            get {
                return this.company_interestField;
            }
            set {
                this.company_interestField = value;
            }
        }
        
        public string customer_pelrivel_id {
            get {
                return this.customer_pelrivel_idField;
            }
            set {
                this.customer_pelrivel_idField = value;
            }
        }
        
        public string delivery_date {
            get {
                return this.delivery_dateField;
            }
            set {
                this.delivery_dateField = value;
            }
        }
        
        public PostalAddressParamsIn company_postal {
            get {
                return this.company_postalField;
            }
            set {
                this.company_postalField = value;
            }
        }
        
        public string payment_terms {
            get {
                return this.payment_termsField;
            }
            set {
                this.payment_termsField = value;
            }
        }
        
        public bool require_sign {
            get {
                return this.require_signField;
            }
            set {
                this.require_signField = value;
            }
        }
        
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        public string currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        public string date_due {
            get {
                return this.date_dueField;
            }
            set {
                this.date_dueField = value;
            }
        }
        
        public RouteDisable disabled_routes {
            get {
                return this.disabled_routesField;
            }
            set {
                this.disabled_routesField = value;
            }
        }
        
        public ItemsInC[] items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public string company_website {
            get {
                return this.company_websiteField;
            }
            set {
                this.company_websiteField = value;
            }
        }
        
        public string lang {
            get {
                return this.langField;
            }
            set {
                this.langField = value;
            }
        }
        
        public string delivery_type {
            get {
                return this.delivery_typeField;
            }
            set {
                this.delivery_typeField = value;
            }
        }
        
        public string invoice_nr {
            get {
                return this.invoice_nrField;
            }
            set {
                this.invoice_nrField = value;
            }
        }
        
        public string company_reminder {
            get {
                return this.company_reminderField;
            }
            set {
                this.company_reminderField = value;
            }
        }
        
        public InvoiceSellerInformationIn invoice_seller_information {
            get {
                return this.invoice_seller_informationField;
            }
            set {
                this.invoice_seller_informationField = value;
            }
        }
        
        public string company_paper_fee {
            get {
                return this.company_paper_feeField;
            }
            set {
                this.company_paper_feeField = value;
            }
        }
        
        public string sum_tax {
            get {
                return this.sum_taxField;
            }
            set {
                this.sum_taxField = value;
            }
        }
        
        public CustomerParamsInC customer {
            get {
                return this.customerField;
            }
            set {
                this.customerField = value;
            }
        }
        
        public string work_order_nr {
            get {
                return this.work_order_nrField;
            }
            set {
                this.work_order_nrField = value;
            }
        }
        
        public string order_nr {
            get {
                return this.order_nrField;
            }
            set {
                this.order_nrField = value;
            }
        }
        
        public BankAccountParamsIn[] bank_accounts {
            get {
                return this.bank_accountsField;
            }
            set {
                this.bank_accountsField = value;
            }
        }
        
        public FileAttachment[] attachments {
            get {
                return this.attachmentsField;
            }
            set {
                this.attachmentsField = value;
            }
        }
        
        public string company_reference {
            get {
                return this.company_referenceField;
            }
            set {
                this.company_referenceField = value;
            }
        }
        
        public string sum {
            get {
                return this.sumField;
            }
            set {
                this.sumField = value;
            }
        }
        
        public string company_comment {
            get {
                return this.company_commentField;
            }
            set {
                this.company_commentField = value;
            }
        }
        
        public string data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public InvoiceDeliveryAddressIn invoice_delivery_address {
            get {
                return this.invoice_delivery_addressField;
            }
            set {
                this.invoice_delivery_addressField = value;
            }
        }
        
        public string reference_nr {
            get {
                return this.reference_nrField;
            }
            set {
                this.reference_nrField = value;
            }
        }
        
        public string customer_reference {
            get {
                return this.customer_referenceField;
            }
            set {
                this.customer_referenceField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class PostalAddressParamsIn {
        
        private string post_officeField;
        
        private string address2Field;
        
        private string countryField;
        
        private string phoneField;
        
        private bool defaultField;
        
        private string company_nameField;
        
        private string faxField;
        
        private string post_codeField;
        
        private string gsmField;
        
        private string stateField;
        
        private string langField;
        
        private string cityField;
        
        private string address1Field;
        
        public string post_office {
            get {
                return this.post_officeField;
            }
            set {
                this.post_officeField = value;
            }
        }
        
        public string address2 {
            get {
                return this.address2Field;
            }
            set {
                this.address2Field = value;
            }
        }
        
        public string country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        public string phone {
            get {
                return this.phoneField;
            }
            set {
                this.phoneField = value;
            }
        }
        
        public bool @default {
            get {
                return this.defaultField;
            }
            set {
                this.defaultField = value;
            }
        }
        
        public string company_name {
            get {
                return this.company_nameField;
            }
            set {
                this.company_nameField = value;
            }
        }
        
        public string fax {
            get {
                return this.faxField;
            }
            set {
                this.faxField = value;
            }
        }
        
        public string post_code {
            get {
                return this.post_codeField;
            }
            set {
                this.post_codeField = value;
            }
        }
        
        public string gsm {
            get {
                return this.gsmField;
            }
            set {
                this.gsmField = value;
            }
        }
        
        public string state {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        public string lang {
            get {
                return this.langField;
            }
            set {
                this.langField = value;
            }
        }
        
        public string city {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
            }
        }
        
        public string address1 {
            get {
                return this.address1Field;
            }
            set {
                this.address1Field = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class BankAccountParamsIn {
        
        private bool defaultField;
        
        private string accountField;
        
        private string bankField;
        
        private string swiftField;
        
        private string ibanField;
        
        public bool @default {
            get {
                return this.defaultField;
            }
            set {
                this.defaultField = value;
            }
        }
        
        public string account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }
        
        public string bank {
            get {
                return this.bankField;
            }
            set {
                this.bankField = value;
            }
        }
        
        public string swift {
            get {
                return this.swiftField;
            }
            set {
                this.swiftField = value;
            }
        }
        
        public string iban {
            get {
                return this.ibanField;
            }
            set {
                this.ibanField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class FileAttachment {
        
        private string attachment_typeField;
        
        private byte[] fileField;
        
        private string filenameField;
        
        public string attachment_type {
            get {
                return this.attachment_typeField;
            }
            set {
                this.attachment_typeField = value;
            }
        }
        
        public byte[] file {
            get {
                return this.fileField;
            }
            set {
                this.fileField = value;
            }
        }
        
        public string filename {
            get {
                return this.filenameField;
            }
            set {
                this.filenameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class CompanyFeeParamsIn {
        
        private string currencyField;
        
        private string paper_feeField;
        
        private double interestField;
        
        private string reminder_feeField;
        
        public string currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        public string paper_fee {
            get {
                return this.paper_feeField;
            }
            set {
                this.paper_feeField = value;
            }
        }
        
        public double interest {
            get {
                return this.interestField;
            }
            set {
                this.interestField = value;
            }
        }
        
        public string reminder_fee {
            get {
                return this.reminder_feeField;
            }
            set {
                this.reminder_feeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class UserParamsOut {
        
        private string statusField;
        
        private string phoneField;
        
        private string user_roleField;
        
        private string idField;
        
        private string last_nameField;
        
        private string emailField;
        
        private string first_nameField;
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string phone {
            get {
                return this.phoneField;
            }
            set {
                this.phoneField = value;
            }
        }
        
        public string user_role {
            get {
                return this.user_roleField;
            }
            set {
                this.user_roleField = value;
            }
        }
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string last_name {
            get {
                return this.last_nameField;
            }
            set {
                this.last_nameField = value;
            }
        }
        
        public string email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        public string first_name {
            get {
                return this.first_nameField;
            }
            set {
                this.first_nameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class FileStatus {
        
        private string statusField;
        
        private string filenameField;
        
        private string filehashField;
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string filename {
            get {
                return this.filenameField;
            }
            set {
                this.filenameField = value;
            }
        }
        
        public string filehash {
            get {
                return this.filehashField;
            }
            set {
                this.filehashField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class InvoiceStatus {
        
        private string statusField;
        
        private string invoice_idField;
        
        private FileStatus[] file_statusesField;
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string invoice_id {
            get {
                return this.invoice_idField;
            }
            set {
                this.invoice_idField = value;
            }
        }
        
        public FileStatus[] file_statuses {
            get {
                return this.file_statusesField;
            }
            set {
                this.file_statusesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class FinvoiceTrx {
        
        private string[] filenamesField;
        
        private byte[][] filesField;
        
        public string[] filenames {
            get {
                return this.filenamesField;
            }
            set {
                this.filenamesField = value;
            }
        }
        
        public byte[][] files {
            get {
                return this.filesField;
            }
            set {
                this.filesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class CompanyParamsIn {
        
        private string countryField;
        
        private string bidField;
        
        private string nameField;
        
        private string emailField;
        
        public string country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        public string bid {
            get {
                return this.bidField;
            }
            set {
                this.bidField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class CurrencyParamsOut {
        
        private string statusField;
        
        private string abbrField;
        
        private string nameField;
        
        private string signField;
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string abbr {
            get {
                return this.abbrField;
            }
            set {
                this.abbrField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string sign {
            get {
                return this.signField;
            }
            set {
                this.signField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class LoginStatus {
        
        private bool statusField;
        
        private string messageField;
        
        public bool status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class PostalAddressParamsOut {
        
        private string post_officeField;
        
        private string address2Field;
        
        private string statusField;
        
        private string countryField;
        
        private string phoneField;
        
        private bool defaultField;
        
        private string faxField;
        
        private string post_codeField;
        
        private string gsmField;
        
        private string stateField;
        
        private string langField;
        
        private string cityField;
        
        private string idField;
        
        private string address1Field;
        
        public string post_office {
            get {
                return this.post_officeField;
            }
            set {
                this.post_officeField = value;
            }
        }
        
        public string address2 {
            get {
                return this.address2Field;
            }
            set {
                this.address2Field = value;
            }
        }
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        public string phone {
            get {
                return this.phoneField;
            }
            set {
                this.phoneField = value;
            }
        }
        
        public bool @default {
            get {
                return this.defaultField;
            }
            set {
                this.defaultField = value;
            }
        }
        
        public string fax {
            get {
                return this.faxField;
            }
            set {
                this.faxField = value;
            }
        }
        
        public string post_code {
            get {
                return this.post_codeField;
            }
            set {
                this.post_codeField = value;
            }
        }
        
        public string gsm {
            get {
                return this.gsmField;
            }
            set {
                this.gsmField = value;
            }
        }
        
        public string state {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        public string lang {
            get {
                return this.langField;
            }
            set {
                this.langField = value;
            }
        }
        
        public string city {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
            }
        }
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string address1 {
            get {
                return this.address1Field;
            }
            set {
                this.address1Field = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class CollectionResponse {
        
        private string statusField;
        
        private string invoice_idField;
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string invoice_id {
            get {
                return this.invoice_idField;
            }
            set {
                this.invoice_idField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class InvoiceActionParamsOut {
        
        private string actionField;
        
        private string timestampField;
        
        public string action {
            get {
                return this.actionField;
            }
            set {
                this.actionField = value;
            }
        }
        
        public string timestamp {
            get {
                return this.timestampField;
            }
            set {
                this.timestampField = value;
            }
        }
    }
}
