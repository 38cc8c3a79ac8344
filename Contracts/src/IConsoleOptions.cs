namespace Contracts
{
    /// <summary>
    /// Options the console was started with. Language is a culture name such as "fr-FR", or null
    /// when none was given.
    /// </summary>
    public interface IConsoleOptions
    {
        string Language { get; }
    }
}
