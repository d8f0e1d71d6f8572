/*
 * The request bodies the app posts, as the server reads them: JSON matched case-insensitively to
 * these names (the app's [JsonProperty] names), so the snake_case ones say theirs.
 */
using System.Text.Json.Serialization;

namespace Norrilin.Stubs.Server
{
    public class LoginBody
    {
        public string? Email { get; set; }
        public string? Password { get; set; }
    }

    public class RegisterBody
    {
        public string? Civility { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? Email { get; set; }
        public string? Title { get; set; }
        public string? Company { get; set; }
        public string? Country { get; set; }
        public string? MainIndustry { get; set; }
    }

    public class UpdateProfileBody : RegisterBody
    {
        public string? Password { get; set; }
        public string? ConfirmPassword { get; set; }
    }

    public class ForgotPasswordBody
    {
        public string? Email { get; set; }
    }

    public class MailDocumentBody
    {
        public string? Title { get; set; }
        public string? File { get; set; }
    }

    public class ContactBody
    {
        [JsonPropertyName("first_name")] public string? FirstName { get; set; }
        [JsonPropertyName("last_name")] public string? LastName { get; set; }
        public string? Title { get; set; }
        public string? Mail { get; set; }
        public string? Subject { get; set; }
        public string? Message { get; set; }
        public string? Country { get; set; }
        public string? Industry { get; set; }
        [JsonPropertyName("type_of_question")] public string? TypeOfQuestion { get; set; }
    }

    public class ProductSearchBody
    {
        public string? SearchMode { get; set; }
        public string? ProductName { get; set; }
        public bool IsExactSearch { get; set; }
        public int Page { get; set; }
        public int ItemsPerPage { get; set; }
        public string? ProductType { get; set; }
        public string? InstallMethod { get; set; }
        public string? MaxTemperature { get; set; }
        public MainComponentsBody? MainComponents { get; set; }
        public bool DontKnowMainComponents { get; set; }
        public SpecialCharacteristicsBody? SpecialCharacteristics { get; set; }
        public ProductElementsBody? ProductElements { get; set; }
    }

    public class MainComponentsBody
    {
        public string? Al2O3 { get; set; }
        public string? SiO2 { get; set; }
        public string? CaO { get; set; }
        public string? Fe2O3 { get; set; }
        public string? MgO { get; set; }
    }

    public class SpecialCharacteristicsBody
    {
        public bool CoResistant { get; set; }
        public bool AlkaliResistant { get; set; }
        public bool AbrasionResistant { get; set; }
        public bool LiquidAluminiumContact { get; set; }
        public bool QuickDry { get; set; }
        public string? GrainSize { get; set; }
    }

    public class ProductElementsBody
    {
        public string? SiC { get; set; }
        public bool Cr2O3 { get; set; }
        public bool ZrO2 { get; set; }
        public bool C { get; set; }
    }

    public class CalculationBody
    {
        public string? ProjectName { get; set; }
        public string? WallsType { get; set; }
        public string? OutsideSurface { get; set; }
        public string? InsideCondition { get; set; }
        public string? InsideTemperature { get; set; }
        public string? OutsideTemperature { get; set; }
        public List<CalculationLayerBody>? Materials { get; set; }
        public string? Chart { get; set; }
        public int Version { get; set; }
    }

    public class CalculationLayerBody
    {
        public string? CommercialCode { get; set; }
        public string? InstallationMethod { get; set; }
        public string? Thickness { get; set; }
    }
}
