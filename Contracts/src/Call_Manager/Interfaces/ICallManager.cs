namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// Start begins call handling: it loads the client and follows its calls.
    /// </summary>
    public interface ICallManager
    {
        void Start();
    }
}
