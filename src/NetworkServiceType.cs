/// <summary>
/// Kinds of network service an INetworkService reports through GetNetworkType.
/// </summary>
public enum NetworkServiceType {Dummy, Facebook, Kongregate}
