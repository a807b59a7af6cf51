/// <summary>
/// Touch ID wrapper in which _IsSupported returns false and _Authenticate has an empty body, so
/// IsSupported is false and both Authenticate overloads do nothing. The short overload passes empty
/// fallback strings. ParseResponse casts the parsed integer: "0" gives Success and "1" gives
/// Failed. Other integers are cast unchecked, and non-numeric text makes int.Parse throw
/// FormatException.
/// </summary>
public class TouchID {
	public enum AuthResponse { Success, Failed }

	public static bool IsSupported { get { return _IsSupported (); } }

	static bool _IsSupported () { return false; }
    
    #region Fallback Alert Authentication
    
    static void _Authenticate (string message, string delegateObjName, string fallbackPassword = "", string fallbackTitle = "", string fallbackMessage = "", string fallbackOkButton = "", string fallbackCancelButton = "") { return; }
    
	#endregion
    
    #region Touch ID Public Interface
    
    public static void Authenticate (string message, string delegateObjectName) {
        if (IsSupported)
            _Authenticate(message, delegateObjectName, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }
    
    public static void Authenticate (string message, string delegateObjectName, string fallbackPassword, string fallbackTitle, string fallbackMessage, string fallbackOkButton, string fallbackCancelButton) {
        if (IsSupported)
            _Authenticate(message, delegateObjectName, fallbackPassword, fallbackTitle, fallbackMessage, fallbackOkButton, fallbackCancelButton);
    }
    
    public static AuthResponse ParseResponse (string response) {
		return (AuthResponse) int.Parse (response);
	}
    
    #endregion
}
