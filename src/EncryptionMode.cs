/// <summary>
/// "Secure Connection" Setting to make all clients connect with end-to-end encryption or let Photon decide per client.
/// </summary>
/// <remarks>
/// With the WSS addition to Photon, some connections might use WSS and other UDP. 
/// Any client that uses UDP must use PayloadEncryption (unless your app does it's own).
/// Clients with WSS can use DatagramEncryption, which still encrypts optional operation parameters (if you use them).
/// </remarks>
public enum EncryptionMode
{
    /// <summary>Encrypts in-game data payloads of events and operations. Not compatible with Photon Flow/Turn-based games.</summary>
    PayloadEncryption = 0,
    /// <summary>Encrypts only the payloads of operations. This helps sending secure events like a shared, round-based score or target-hits.</summary>
    /// <remarks>Encrypts whole datagrams which contain operations. Doesn't affect ACKs and does not encrypt/decrypt event payloads.</remarks>
    DatagramEncryption = 10,
}

/// <summary>
/// Wraps up constants for the encryption init data per message.
/// </summary>
public static class EncryptionDataParameters
{
    /// <summary>Key for encryption Mode-Parameter when doing encryption establishment per message with server.</summary>
    /// <seealso cref="EncryptionMode"/>
    public const byte Mode = 0;

    /// <summary>Diffie-Hellman key exchange prime number.</summary>
    public const byte Secret1 = 1;

    /// <summary>Diffie-Hellman key exchange encrypted public key.</summary>
    public const byte Secret2 = 2;
}
