using Contracts.Call_Manager.Enums;

namespace Contracts.Call_Manager
{
    /// <summary>
    /// Extra text shown with a call. Information is a resource key and Parameter fills it.
    /// </summary>
    /// <remarks>
    /// Without a format the information is a Warning, which highlights the call; only a caller
    /// that passes StringFormat gets plain text.
    /// </remarks>
    public class CallInformation
    {
        public CallInformation(string information, object parameter)
            : this(information, parameter, CallInformationFormat.Warning)
        {
        }

        public CallInformation(string information, object parameter, CallInformationFormat format)
        {
            Information = information;
            Parameter = parameter;
            Format = format;
        }

        public string Information { get; }
        public object Parameter { get; }
        public CallInformationFormat Format { get; }
    }
}
