/// <summary>
/// Two display modes for a leader table: list or lead.
/// </summary>
enum LeadTableMode {list, lead}
