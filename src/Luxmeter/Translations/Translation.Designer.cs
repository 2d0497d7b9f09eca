namespace Luxmeter.Translations {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.1.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Translation {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Translation() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Luxmeter.Translations.Translation", typeof(Translation).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        internal static string Hold {
            get {
                return ResourceManager.GetString("Hold", resourceCulture);
            }
        }
        
        internal static string Report {
            get {
                return ResourceManager.GetString("Report", resourceCulture);
            }
        }
        
        internal static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        internal static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        internal static string BLEIsNotSupported {
            get {
                return ResourceManager.GetString("BLEIsNotSupported", resourceCulture);
            }
        }
        
        internal static string TurnOnBluetooth {
            get {
                return ResourceManager.GetString("TurnOnBluetooth", resourceCulture);
            }
        }
        
        internal static string BatteryLevelIsLow {
            get {
                return ResourceManager.GetString("BatteryLevelIsLow", resourceCulture);
            }
        }
        
        internal static string DeviceErrorLightColor {
            get {
                return ResourceManager.GetString("DeviceErrorLightColor", resourceCulture);
            }
        }
        
        internal static string DeviceErrorPhotodiode {
            get {
                return ResourceManager.GetString("DeviceErrorPhotodiode", resourceCulture);
            }
        }
        
        internal static string ConnectionLost {
            get {
                return ResourceManager.GetString("ConnectionLost", resourceCulture);
            }
        }
        
        internal static string SensorAlreadyConnected {
            get {
                return ResourceManager.GetString("SensorAlreadyConnected", resourceCulture);
            }
        }
        
        internal static string Photometry {
            get {
                return ResourceManager.GetString("Photometry", resourceCulture);
            }
        }
        
        internal static string LuxUnit {
            get {
                return ResourceManager.GetString("LuxUnit", resourceCulture);
            }
        }
        
        internal static string RiskAssessment {
            get {
                return ResourceManager.GetString("RiskAssessment", resourceCulture);
            }
        }
        
        internal static string RawData {
            get {
                return ResourceManager.GetString("RawData", resourceCulture);
            }
        }
        
        internal static string Flicker {
            get {
                return ResourceManager.GetString("Flicker", resourceCulture);
            }
        }
        
        internal static string Modulation {
            get {
                return ResourceManager.GetString("Modulation", resourceCulture);
            }
        }
        
        internal static string IEEEStandard {
            get {
                return ResourceManager.GetString("IEEEStandard", resourceCulture);
            }
        }
        
        internal static string NoRisk {
            get {
                return ResourceManager.GetString("NoRisk", resourceCulture);
            }
        }
        
        internal static string LowRisk {
            get {
                return ResourceManager.GetString("LowRisk", resourceCulture);
            }
        }
        
        internal static string HighRisk {
            get {
                return ResourceManager.GetString("HighRisk", resourceCulture);
            }
        }
        
        internal static string FlickerIndex {
            get {
                return ResourceManager.GetString("FlickerIndex", resourceCulture);
            }
        }
        
        internal static string ModulationDepth {
            get {
                return ResourceManager.GetString("ModulationDepth", resourceCulture);
            }
        }
        
        internal static string Frequency {
            get {
                return ResourceManager.GetString("Frequency", resourceCulture);
            }
        }
        
        internal static string Minimum {
            get {
                return ResourceManager.GetString("Minimum", resourceCulture);
            }
        }
        
        internal static string Maximum {
            get {
                return ResourceManager.GetString("Maximum", resourceCulture);
            }
        }
        
        internal static string Average {
            get {
                return ResourceManager.GetString("Average", resourceCulture);
            }
        }
        
        internal static string FrequencyAxisTitle {
            get {
                return ResourceManager.GetString("FrequencyAxisTitle", resourceCulture);
            }
        }
        
        internal static string ModulationAxisTitle {
            get {
                return ResourceManager.GetString("ModulationAxisTitle", resourceCulture);
            }
        }
        
        internal static string AccountInformation {
            get {
                return ResourceManager.GetString("AccountInformation", resourceCulture);
            }
        }
        
        internal static string YourName {
            get {
                return ResourceManager.GetString("YourName", resourceCulture);
            }
        }
        
        internal static string YourSurname {
            get {
                return ResourceManager.GetString("YourSurname", resourceCulture);
            }
        }
        
        internal static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        internal static string PhoneNumber {
            get {
                return ResourceManager.GetString("PhoneNumber", resourceCulture);
            }
        }
        
        internal static string SendReportAutomatically {
            get {
                return ResourceManager.GetString("SendReportAutomatically", resourceCulture);
            }
        }
        
        internal static string PrivacyPolicy {
            get {
                return ResourceManager.GetString("PrivacyPolicy", resourceCulture);
            }
        }
        
        internal static string DeletionPolicy {
            get {
                return ResourceManager.GetString("DeletionPolicy", resourceCulture);
            }
        }
        
        internal static string DataProcessingAgreement {
            get {
                return ResourceManager.GetString("DataProcessingAgreement", resourceCulture);
            }
        }
        
        internal static string YourNameIsNotValid {
            get {
                return ResourceManager.GetString("YourNameIsNotValid", resourceCulture);
            }
        }
        
        internal static string YourSurnameIsNotValid {
            get {
                return ResourceManager.GetString("YourSurnameIsNotValid", resourceCulture);
            }
        }
        
        internal static string EmailIsNotValid {
            get {
                return ResourceManager.GetString("EmailIsNotValid", resourceCulture);
            }
        }
        
        internal static string BackWithoutSave {
            get {
                return ResourceManager.GetString("BackWithoutSave", resourceCulture);
            }
        }
        
        internal static string Leave {
            get {
                return ResourceManager.GetString("Leave", resourceCulture);
            }
        }
        
        internal static string ChooseFilterMode {
            get {
                return ResourceManager.GetString("ChooseFilterMode", resourceCulture);
            }
        }
        
        internal static string ChooseFilterModeMessage {
            get {
                return ResourceManager.GetString("ChooseFilterModeMessage", resourceCulture);
            }
        }
        
        internal static string UseEnhancedFilter {
            get {
                return ResourceManager.GetString("UseEnhancedFilter", resourceCulture);
            }
        }
        
        internal static string Enhanced {
            get {
                return ResourceManager.GetString("Enhanced", resourceCulture);
            }
        }
        
        internal static string Standard {
            get {
                return ResourceManager.GetString("Standard", resourceCulture);
            }
        }
        
        internal static string TryingToConnectToDevice {
            get {
                return ResourceManager.GetString("TryingToConnectToDevice", resourceCulture);
            }
        }
        
        internal static string CanNotFindDevice {
            get {
                return ResourceManager.GetString("CanNotFindDevice", resourceCulture);
            }
        }
        
        internal static string ConnectingError {
            get {
                return ResourceManager.GetString("ConnectingError", resourceCulture);
            }
        }
        
        internal static string DeviceIsNotSupportingEmails {
            get {
                return ResourceManager.GetString("DeviceIsNotSupportingEmails", resourceCulture);
            }
        }
        
        internal static string EmailSendingError {
            get {
                return ResourceManager.GetString("EmailSendingError", resourceCulture);
            }
        }
        
        internal static string ReportGenerated {
            get {
                return ResourceManager.GetString("ReportGenerated", resourceCulture);
            }
        }
        
        internal static string ReGeneratedBy {
            get {
                return ResourceManager.GetString("ReGeneratedBy", resourceCulture);
            }
        }
        
        internal static string ReportEmail {
            get {
                return ResourceManager.GetString("ReportEmail", resourceCulture);
            }
        }
        
        internal static string ReportPhone {
            get {
                return ResourceManager.GetString("ReportPhone", resourceCulture);
            }
        }
        
        internal static string ReportEmailTitle {
            get {
                return ResourceManager.GetString("ReportEmailTitle", resourceCulture);
            }
        }
        
        internal static string ReportEmailBody {
            get {
                return ResourceManager.GetString("ReportEmailBody", resourceCulture);
            }
        }
        
        internal static string ConnectToDeviceMessage {
            get {
                return ResourceManager.GetString("ConnectToDeviceMessage", resourceCulture);
            }
        }
        
        internal static string ProvideUserDataMessage {
            get {
                return ResourceManager.GetString("ProvideUserDataMessage", resourceCulture);
            }
        }
        
        internal static string SensorData {
            get {
                return ResourceManager.GetString("SensorData", resourceCulture);
            }
        }
        
        internal static string ClientName {
            get {
                return ResourceManager.GetString("ClientName", resourceCulture);
            }
        }
        
        internal static string ClientAdressLine1 {
            get {
                return ResourceManager.GetString("ClientAdressLine1", resourceCulture);
            }
        }
        
        internal static string ClientAdressLine2 {
            get {
                return ResourceManager.GetString("ClientAdressLine2", resourceCulture);
            }
        }
        
        internal static string ClientAdressLine3 {
            get {
                return ResourceManager.GetString("ClientAdressLine3", resourceCulture);
            }
        }
        
        internal static string ClientAdressLine4 {
            get {
                return ResourceManager.GetString("ClientAdressLine4", resourceCulture);
            }
        }
        
        internal static string ClientAdressCountry {
            get {
                return ResourceManager.GetString("ClientAdressCountry", resourceCulture);
            }
        }
        
        internal static string SensorManual {
            get {
                return ResourceManager.GetString("SensorManual", resourceCulture);
            }
        }
        
        internal static string SensorManualContent_1 {
            get {
                return ResourceManager.GetString("SensorManualContent_1", resourceCulture);
            }
        }
        
        internal static string SensorManualContent_2 {
            get {
                return ResourceManager.GetString("SensorManualContent_2", resourceCulture);
            }
        }
        
        internal static string UseLinkToDownloadApp {
            get {
                return ResourceManager.GetString("UseLinkToDownloadApp", resourceCulture);
            }
        }
    }
}
