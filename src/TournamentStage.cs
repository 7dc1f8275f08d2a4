/// <summary>
/// Stages of a tournament, from none through completion to showing the payout table.
/// </summary>
enum TournamentStage{ none, init, inProgress, waitingForResult, completed, awaiting, showPayoutTable }
