namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// The caller and contact details filled into an e-mail template.
    /// </summary>
    public interface IEmailTemplateInfo
    {
        string ContactName { get; }
        string CallerName { get; }
        string CallerCompany { get; }
        string CallerNumber { get; }
    }
}
