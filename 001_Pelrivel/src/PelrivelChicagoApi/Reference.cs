namespace Pelrivel.PelrivelChicagoApi {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    public class InvoiceParamsOutC {
        
        private InvoiceAccountParamsOut[] accountsField;
        
        private string customer_emailField;
        
        private string delivery_dateField;
        
        private string statusField;
        
        private string company_interestField;
        
        private string customer_nameField;
        
        private string customer_bidField;
        
        private string customer_address1Field;
        
        private string payment_termsField;
        
        private InvoiceActionParamsOut[] actionsField;
        
        private string customer_address2Field;
        
        private string notesField;
        
        private string date_dueField;
        
        private string currencyField;
        
        private string customer_ovtField;
        
        private string customer_stateField;
        
        private int stateField;
        
        private string dateField;
        
        private string customer_post_codeField;
        
        private ItemsOut[] itemsField;
        
        private InvoiceSellerInformationOut invoice_seller_informationField;
        
        private string company_reminderField;
        
        private string invoice_nrField;
        
        private string delivery_typeField;
        
        private string langField;
        
        private string customer_post_officeField;
        
        private string sum_taxField;
        
        private string company_paper_feeField;
        
        private string work_order_nrField;
        
        private string customer_nrField;
        
        private string order_nrField;
        
        private FileAttachment[] attachmentsField;
        
        private string customer_countryField;
        
        private string company_commentField;
        
        private string sumField;
        
        private string idField;
        
        private string company_referenceField;
        
        private string dataField;
        
        private string customer_contact_pField;
        
        private string customer_referenceField;
        
        private string reference_nrField;
        
        private string customer_commentField;
        
        private InvoiceDeliveryAddressOut invoice_delivery_addressField;
        
        public InvoiceAccountParamsOut[] accounts {
            get {
                return this.accountsField;
            }
            set {
                this.accountsField = value;
            }
        }
        
        public string customer_email {
            get {
                return this.customer_emailField;
            }
            set {
                this.customer_emailField = value;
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
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string company_interest {
            get {
                return this.company_interestField;
            }
            set {
                this.company_interestField = value;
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
        
        public string customer_address1 {
            get {
                return this.customer_address1Field;
            }
            set {
                this.customer_address1Field = value;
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
        
        public InvoiceActionParamsOut[] actions {
            get {
                return this.actionsField;
            }
            set {
                this.actionsField = value;
            }
        }
        
        public string customer_address2 {
            get {
                return this.customer_address2Field;
            }
            set {
                this.customer_address2Field = value;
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
        
        public string date_due {
            get {
                return this.date_dueField;
            }
            set {
                this.date_dueField = value;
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
        
        public string customer_ovt {
            get {
                return this.customer_ovtField;
            }
            set {
                this.customer_ovtField = value;
            }
        }
        
        public string customer_state {
            get {
                return this.customer_stateField;
            }
            set {
                this.customer_stateField = value;
            }
        }
        
        public int state {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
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
        
        public string customer_post_code {
            get {
                return this.customer_post_codeField;
            }
            set {
                this.customer_post_codeField = value;
            }
        }
        
        public ItemsOut[] items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        public InvoiceSellerInformationOut invoice_seller_information {
            get {
                return this.invoice_seller_informationField;
            }
            set {
                this.invoice_seller_informationField = value;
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
        
        public string invoice_nr {
            get {
                return this.invoice_nrField;
            }
            set {
                this.invoice_nrField = value;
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
        
        public string lang {
            get {
                return this.langField;
            }
            set {
                this.langField = value;
            }
        }
        
        public string customer_post_office {
            get {
                return this.customer_post_officeField;
            }
            set {
                this.customer_post_officeField = value;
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
        
        public string company_paper_fee {
            get {
                return this.company_paper_feeField;
            }
            set {
                this.company_paper_feeField = value;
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
        
        public string customer_nr {
            get {
                return this.customer_nrField;
            }
            set {
                this.customer_nrField = value;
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
        
        public FileAttachment[] attachments {
            get {
                return this.attachmentsField;
            }
            set {
                this.attachmentsField = value;
            }
        }
        
        public string customer_country {
            get {
                return this.customer_countryField;
            }
            set {
                this.customer_countryField = value;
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
        
        public string sum {
            get {
                return this.sumField;
            }
            set {
                this.sumField = value;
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
        
        public string company_reference {
            get {
                return this.company_referenceField;
            }
            set {
                this.company_referenceField = value;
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
        
        public string customer_contact_p {
            get {
                return this.customer_contact_pField;
            }
            set {
                this.customer_contact_pField = value;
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
        
        public string reference_nr {
            get {
                return this.reference_nrField;
            }
            set {
                this.reference_nrField = value;
            }
        }
        
        public string customer_comment {
            get {
                return this.customer_commentField;
            }
            set {
                this.customer_commentField = value;
            }
        }
        
        public InvoiceDeliveryAddressOut invoice_delivery_address {
            get {
                return this.invoice_delivery_addressField;
            }
            set {
                this.invoice_delivery_addressField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    public class InvoiceAccountParamsOut {
        
        private string accountField;
        
        private string bankField;
        
        private string swiftField;
        
        private string ibanField;
        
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    public class ItemsOut {
        
        private string priceField;
        
        private string unit_typeField;
        
        private double amountField;
        
        private string item_codeField;
        
        private string definitionField;
        
        private string sum_taxField;
        
        private int positionField;
        
        private double taxField;
        
        private string sumField;
        
        private double discountField;
        
        private string subjectField;
        
        public string price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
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
        
        public double amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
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
        
        public string definition {
            get {
                return this.definitionField;
            }
            set {
                this.definitionField = value;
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
        
        public int position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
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
        
        public string sum {
            get {
                return this.sumField;
            }
            set {
                this.sumField = value;
            }
        }
        
        public double discount {
            get {
                return this.discountField;
            }
            set {
                this.discountField = value;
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    public class InvoiceSellerInformationOut {
        
        private string phoneField;
        
        private string nameField;
        
        private string idField;
        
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
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    public class InvoiceDeliveryAddressOut {
        
        private string countryField;
        
        private string post_officeField;
        
        private string address2Field;
        
        private string post_codeField;
        
        private string stateField;
        
        private string nameField;
        
        private string idField;
        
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    public class InvoiceFile {
        
        private string statusField;
        
        private byte[] fileField;
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    public class BankAccountParamsOut {
        
        private string statusField;
        
        private bool defaultField;
        
        private string accountField;
        
        private string bankField;
        
        private string idField;
        
        private string swiftField;
        
        private string ibanField;
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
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
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    public class TrxListItem {
        
        private string customer_pelrivel_idField;
        
        private string customer_nameField;
        
        private string customer_bidField;
        
        private string actionField;
        
        private string timestampField;
        
        private string invoice_nrField;
        
        private string price_pelrivelField;
        
        private int pagesField;
        
        private string price_partnerField;
        
        public string customer_pelrivel_id {
            get {
                return this.customer_pelrivel_idField;
            }
            set {
                this.customer_pelrivel_idField = value;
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
        
        public string invoice_nr {
            get {
                return this.invoice_nrField;
            }
            set {
                this.invoice_nrField = value;
            }
        }
        
        public string price_pelrivel {
            get {
                return this.price_pelrivelField;
            }
            set {
                this.price_pelrivelField = value;
            }
        }
        
        public int pages {
            get {
                return this.pagesField;
            }
            set {
                this.pagesField = value;
            }
        }
        
        public string price_partner {
            get {
                return this.price_partnerField;
            }
            set {
                this.price_partnerField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    public class TrxListResponse {
        
        private string statusField;
        
        private byte[] fileField;
        
        private TrxListItem[] trx_list_itemsField;
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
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
        
        public TrxListItem[] trx_list_items {
            get {
                return this.trx_list_itemsField;
            }
            set {
                this.trx_list_itemsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    public class CompanyParamsOut {
        
        private string countryField;
        
        private string statusField;
        
        private string bidField;
        
        private string pelrivel_idField;
        
        private string nameField;
        
        private string idField;
        
        private string emailField;
        
        public string country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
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
        
        public string bid {
            get {
                return this.bidField;
            }
            set {
                this.bidField = value;
            }
        }
        
        public string pelrivel_id {
            get {
                return this.pelrivel_idField;
            }
            set {
                this.pelrivel_idField = value;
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
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    public class InboundInvoiceParamsOutC {
        
        private string company_interestField;
        
        private string company_gsmField;
        
        private string company_post_codeField;
        
        private string customer_emailField;
        
        private string delivery_dateField;
        
        private string statusField;
        
        private string customer_nameField;
        
        private string company_phoneField;
        
        private InvoiceAccountParamsOut[] accountsField;
        
        private string company_nameField;
        
        private string customer_bidField;
        
        private string customer_address1Field;
        
        private string user_nameField;
        
        private string payment_termsField;
        
        private string company_emailField;
        
        private string company_post_officeField;
        
        private string company_stateField;
        
        private string customer_address2Field;
        
        private string notesField;
        
        private string date_dueField;
        
        private string currencyField;
        
        private string customer_ovtField;
        
        private string company_faxField;
        
        private string company_cityField;
        
        private string customer_stateField;
        
        private ItemsOut[] itemsField;
        
        private int stateField;
        
        private string dateField;
        
        private string customer_post_codeField;
        
        private string company_websiteField;
        
        private string company_countryField;
        
        private string invoice_nrField;
        
        private string delivery_typeField;
        
        private string langField;
        
        private string company_reminderField;
        
        private InvoiceSellerInformationOut invoice_seller_informationField;
        
        private string company_paper_feeField;
        
        private string company_address1Field;
        
        private string customer_post_officeField;
        
        private string sum_taxField;
        
        private string work_order_nrField;
        
        private string user_emailField;
        
        private string customer_nrField;
        
        private string order_nrField;
        
        private string company_bidField;
        
        private FileAttachment[] attachmentsField;
        
        private string customer_countryField;
        
        private string company_referenceField;
        
        private string sumField;
        
        private string idField;
        
        private string company_commentField;
        
        private string company_address2Field;
        
        private InvoiceDeliveryAddressOut invoice_delivery_addressField;
        
        private string customer_contact_pField;
        
        private string reference_nrField;
        
        private string customer_referenceField;
        
        private string user_phoneField;
        
        public string company_interest {
            get {
                return this.company_interestField;
            }
            set {
                this.company_interestField = value;
            }
        }
        
        public string company_gsm {
            get {
                return this.company_gsmField;
            }
            set {
                this.company_gsmField = value;
            }
        }
        
        public string company_post_code {
            get {
                return this.company_post_codeField;
            }
            set {
                this.company_post_codeField = value;
            }
        }
        
        public string customer_email {
            get {
                return this.customer_emailField;
            }
            set {
                this.customer_emailField = value;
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
        
        public string company_phone {
            get {
                return this.company_phoneField;
            }
            set {
                this.company_phoneField = value;
            }
        }
        
        public InvoiceAccountParamsOut[] accounts {
            get {
                return this.accountsField;
            }
            set {
                this.accountsField = value;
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
        
        public string customer_bid {
            get {
                return this.customer_bidField;
            }
            set {
                this.customer_bidField = value;
            }
        }
        
        public string customer_address1 {
            get {
                return this.customer_address1Field;
            }
            set {
                this.customer_address1Field = value;
            }
        }
        
        public string user_name {
            get {
                return this.user_nameField;
            }
            set {
                this.user_nameField = value;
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
        
        public string company_email {
            get {
                return this.company_emailField;
            }
            set {
                this.company_emailField = value;
            }
        }
        
        public string company_post_office {
            get {
                return this.company_post_officeField;
            }
            set {
                this.company_post_officeField = value;
            }
        }
        
        public string company_state {
            get {
                return this.company_stateField;
            }
            set {
                this.company_stateField = value;
            }
        }
        
        public string customer_address2 {
            get {
                return this.customer_address2Field;
            }
            set {
                this.customer_address2Field = value;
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
        
        public string date_due {
            get {
                return this.date_dueField;
            }
            set {
                this.date_dueField = value;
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
        
        public string customer_ovt {
            get {
                return this.customer_ovtField;
            }
            set {
                this.customer_ovtField = value;
            }
        }
        
        public string company_fax {
            get {
                return this.company_faxField;
            }
            set {
                this.company_faxField = value;
            }
        }
        
        public string company_city {
            get {
                return this.company_cityField;
            }
            set {
                this.company_cityField = value;
            }
        }
        
        public string customer_state {
            get {
                return this.customer_stateField;
            }
            set {
                this.customer_stateField = value;
            }
        }
        
        public ItemsOut[] items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        public int state {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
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
        
        public string customer_post_code {
            get {
                return this.customer_post_codeField;
            }
            set {
                this.customer_post_codeField = value;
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
        
        public string company_country {
            get {
                return this.company_countryField;
            }
            set {
                this.company_countryField = value;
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
        
        public string delivery_type {
            get {
                return this.delivery_typeField;
            }
            set {
                this.delivery_typeField = value;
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
        
        public string company_reminder {
            get {
                return this.company_reminderField;
            }
            set {
                this.company_reminderField = value;
            }
        }
        
        public InvoiceSellerInformationOut invoice_seller_information {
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
        
        public string company_address1 {
            get {
                return this.company_address1Field;
            }
            set {
                this.company_address1Field = value;
            }
        }
        
        public string customer_post_office {
            get {
                return this.customer_post_officeField;
            }
            set {
                this.customer_post_officeField = value;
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
        
        public string work_order_nr {
            get {
                return this.work_order_nrField;
            }
            set {
                this.work_order_nrField = value;
            }
        }
        
        public string user_email {
            get {
                return this.user_emailField;
            }
            set {
                this.user_emailField = value;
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
        
        public string order_nr {
            get {
                return this.order_nrField;
            }
            set {
                this.order_nrField = value;
            }
        }
        
        public string company_bid {
            get {
                return this.company_bidField;
            }
            set {
                this.company_bidField = value;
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
        
        public string customer_country {
            get {
                return this.customer_countryField;
            }
            set {
                this.customer_countryField = value;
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
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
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
        
        public string company_address2 {
            get {
                return this.company_address2Field;
            }
            set {
                this.company_address2Field = value;
            }
        }
        
        public InvoiceDeliveryAddressOut invoice_delivery_address {
            get {
                return this.invoice_delivery_addressField;
            }
            set {
                this.invoice_delivery_addressField = value;
            }
        }
        
        public string customer_contact_p {
            get {
                return this.customer_contact_pField;
            }
            set {
                this.customer_contact_pField = value;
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
        
        public string user_phone {
            get {
                return this.user_phoneField;
            }
            set {
                this.user_phoneField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    public class CompanySettingsParams {
        
        private string statusField;
        
        private int email_remind_freqField;
        
        private bool ipost_verifiedField;
        
        private string websiteField;
        
        private int ipost_typeField;
        
        private int ipost_requestField;

        private int ipostField;
        
        private string acc_man_emailField;
        
        private bool ipost_own_pdfField;
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public int email_remind_freq {
            get {
                return this.email_remind_freqField;
            }
            set {
                this.email_remind_freqField = value;
            }
        }
        
        public bool ipost_verified {
            get {
                return this.ipost_verifiedField;
            }
            set {
                this.ipost_verifiedField = value;
            }
        }
        
        public string website {
            get {
                return this.websiteField;
            }
            set {
                this.websiteField = value;
            }
        }
        
        public int ipost_type {
            get {
                return this.ipost_typeField;
            }
            set {
                this.ipost_typeField = value;
            }
        }
        
        public int ipost_request {
            get {
                return this.ipost_requestField;
            }
            set {
                this.ipost_requestField = value;
            }
        }

        public int ipost {
            get {
                return this.ipostField;
            }
            set {
                this.ipostField = value;
            }
        }
        
        public string acc_man_email {
            get {
                return this.acc_man_emailField;
            }
            set {
                this.acc_man_emailField = value;
            }
        }
        
        public bool ipost_own_pdf {
            get {
                return this.ipost_own_pdfField;
            }
            set {
                this.ipost_own_pdfField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    public class RegistrationParamsOut {
        
        private string user_api_keyField;
        
        private string statusField;
        
        private string company_pelrivel_idField;
        
        private string company_uuidField;
        
        public string user_api_key {
            get {
                return this.user_api_keyField;
            }
            set {
                this.user_api_keyField = value;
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
        
        public string company_pelrivel_id {
            get {
                return this.company_pelrivel_idField;
            }
            set {
                this.company_pelrivel_idField = value;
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="https://secure.pelrivel.com/")]
    public class RegistrationParamsIn {
        
        private string post_officeField;
        
        private string address2Field;
        
        private string countryField;
        
        private string company_nameField;
        
        private bool license_agreementField;
        
        private string company_emailField;
        
        private string post_codeField;
        
        private bool no_vatField;
        
        private string stateField;
        
        private string vendor_api_keyField;
        
        private string user_first_nameField;
        
        private BankAccountParamsIn[] bank_accountsField;
        
        private string user_last_nameField;
        
        private string company_bidField;
        
        private string user_emailField;
        
        private string cityField;
        
        private string address1Field;
        
        private string user_phoneField;
        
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
        
        public string company_name {
            get {
                return this.company_nameField;
            }
            set {
                this.company_nameField = value;
            }
        }
        
        public bool license_agreement {
            get {
                return this.license_agreementField;
            }
            set {
                this.license_agreementField = value;
            }
        }
        
        public string company_email {
            get {
                return this.company_emailField;
            }
            set {
                this.company_emailField = value;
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
        
        public bool no_vat {
            get {
                return this.no_vatField;
            }
            set {
                this.no_vatField = value;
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
        
        public string vendor_api_key {
            get {
                return this.vendor_api_keyField;
            }
            set {
                this.vendor_api_keyField = value;
            }
        }
        
        public string user_first_name {
            get {
                return this.user_first_nameField;
            }
            set {
                this.user_first_nameField = value;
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
        
        public string user_last_name {
            get {
                return this.user_last_nameField;
            }
            set {
                this.user_last_nameField = value;
            }
        }
        
        public string company_bid {
            get {
                return this.company_bidField;
            }
            set {
                this.company_bidField = value;
            }
        }
        
        public string user_email {
            get {
                return this.user_emailField;
            }
            set {
                this.user_emailField = value;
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
        
        public string user_phone {
            get {
                return this.user_phoneField;
            }
            set {
                this.user_phoneField = value;
            }
        }
    }
}
