/// <summary>
/// This is the list of all Authentication providers functions for the Photon Cloud.
/// </summary>
/// <remarks>
/// To use the service, you must first register your application in the Dashboard: https://cloud.photonengine.com/dashboard
///
/// Don't forget, you can use CustomAuthenticationType.None when you use your own authentication service.
///
/// To use web Authentication(value 0), you first need to setup a custom authentication service.
/// Also, you will need to provide user authentication values via the "AuthValues" property when you connect:
///
/// YourNetworkClient.AuthValues = new AuthenticationValues();
/// AuthenticationValues.AuthType = CustomAuthenticationType.Custom;
/// // the following strings are examples. use your parameters as you like (e.g. token)
/// AuthenticationValues.AddAuthParameter("username", username);  // expected by example
/// AuthenticationValues.AddAuthParameter("token", token);        // expected by example
/// </remarks>
public enum CustomAuthenticationType:byte
{
    /// <summary>
    /// Use a custom authentification service.
    /// </summary>
    Custom=0,

    /// <summary>
    /// Authenticates Steam session tickets at Photon. See Photon Cloud Dashboard for list of supported providers.
    /// </summary>
    Steam=1,

    /// <summary>
    /// Authenticates Facebook tokens using Photon Cloud. Create an app at https://cloud.photonengine.com/auth-providers-custom
    /// </summary>
    Facebook=2,

    /// <summary>
    /// Authenticates Occulus Rift tokens using Photon Cloud. Create an app at https://cloud.photonengine.com/auth-providers-custom
    /// </summary>
    Oculus = 3,

    /// <summary>
    /// Authenticates PSN tokens at Photon PSN App service.
    /// </summary>
    PlayStation=4, 

    /// <summary>
    /// Authenticates Xbox Live tokens at Photon Xbox App service.
    /// </summary>
    Xbox=5, 
    
    /// <summary>
    /// Disables authentication. Still useful to identify players by nickname.
    /// </summary>
    None = byte.MaxValue, 
}
