/*
 * Holds the game's built-in English interface text as a table of string ids mapped to text,
 * together with lists of short quotes keyed by slot symbol name. Both tables are static readonly
 * and are built once, when the type is first used, so a duplicate key in either initializer throws
 * at that point. Several values contain brace-marked tokens such as {name}, {num}, {level},
 * {place} and {price}, which nothing here fills in. The leading and trailing spaces in values such
 * as "Total Players: " and " Coins" belong to the text.
 */
using System.Collections.Generic;

public class TEXT_DEFAULT {
	
	/// <summary>
	/// Keys are matched case-sensitively with the default string comparer. readonly only fixes the
	/// reference, so code can still add, replace or remove entries at run time. Spellings in the
	/// keys, such as "toogle", "coint", "sing" and "heatslots", must be used exactly as written.
	/// The "$" before {price} is literal text, and egyptlots_introtext1 deliberately holds
	/// string.Empty. Keeping ids unique matters because the collection initializer calls Add for
	/// each pair, which throws on a repeated key.
	/// </summary>
	public static readonly Dictionary<string,string> text = new Dictionary<string,string>() {			
			{"win_total_players_postfix", "Total Players: "},
			{"win_won_players_prefix", " Top Players Win Coins"},	
			{"win_coins_prefix", " Coins"},	
			{"win_xp_prefix", " XP"},				
			{"tournament_main_title", "Tournament"},
			{"tournament_result_calculating", "Result Calculating..."},
			{"tournament_top_winners_label", "Top Winners"},
			{"tournament_results_label", "Result"},
			{"tournament_result_continue_button", "Next Tournament"},
			{"tournament_fund_pool_label", "Prize Pool"},
			{"tournament_wait_start_soon", "Starts soon"},
			{"tournament_wait_description", "The next tournament starts in"},	
			{"tournament_list_toogle", "List / Top"},
			{"dialog_not_enough_coint_to_play", "You don't have enough Lucky Slots coins. To continue playing, buy more coins."},
			{"dialog_share_bonus_coins", "You can share a coins bonus with your friends! You can also collect the bonus yourself. Share Now!"},
			{"dialog_exchange_title", "Needs More Coins"},
			{"dialog_exchange_button", "Buy"},
			{"window_lackcoins_title", "Needs More Coins"},
			{"window_lackcoins_button", "Buy"},						
			{"sent_bonus_request_title", "Accept Free Coins"},
			{"sent_bonus_request_message", "Here's a Free Coins Bonus, enjoy!"},
			{"sentinvite_request_title", "Play with me"},
			{"sentinvite_request_message", "It will be fun!"},
			{"share_dialog_results_link", "https://apps.facebook.com/YOUR_APP_NAMESPACE/?ref=share_level_results"},
			{"share_dialog_results_title", "{name} reached new level in Lucky Slots!"},
			{"share_dialog_results_description", "{name} got to level {level} and shared bonus coins with you!"},
			{"share_dialog_bigwin_link", "https://apps.facebook.com/YOUR_APP_NAMESPACE/?ref=share_bigwin_results"},
			{"share_dialog_bigwin_title", "{name} had a big win in Lucky Slots!"},
			{"share_dialog_bigwin_description", "{name} got 5-in-a-row! Enjoy your bonus coins!"},
			{"share_dialog_freespin_link", "https://apps.facebook.com/YOUR_APP_NAMESPACE/?ref=share_freespin_results"},
			{"share_dialog_freespin_title", "{name} had a free spin in Lucky Slots!"},
			{"share_dialog_freespin_description", "{name} shared bonus coins with you!"},
			{"share_dialog_tournament_link", "https://apps.facebook.com/YOUR_APP_NAMESPACE/?ref=share_tournament_results"},
			{"share_dialog_tournament_title", "{name} won in a tournament in Lucky Slots!"},
			{"share_dialog_tournament_description", "{name} finished #{place} and shared bonus coins with you!"},
			{"dialog_unlock_slot_title", "Unlock Slots"},
			{"dialog_unlock_slot_button_unlock", "Unlock Now"},
			{"dialog_unlock_text1", "To unlock \"{slot_name}\", reach level {num},"},
			{"dialog_unlock_text2", "or you can unlock it now for just ${price}!"},
			{"dialog_bank_text", "You have {num} coins in your Piggy Bank. You can add these coins to your balance  for just ${price}."},
			{"dialog_bank_not_allowed_text", "You need to have at least {num} coins to break your Piggy Bank."},
			{"no_connection_title", "No Internet Connection"},
			{"no_connection_text1", "Some functionality of the game requires internet connection."},
			{"no_connection_text2", "Please, check your connection!"},
			{"heart_slot_title", "Lucky Hearts"},
			{"golden_slot_title", "Golden Slots"},
			{"egypt_slot_title", "Egypt Treasure"},
			{"app_ph_name", "Puzzled Hearts"},
			{"app_ph_desc", "Puzzled Hearts is an addictive social puzzle game.  You will acquire jigsaw puzzle pieces and solve beautiful puzzles. Other players will help you each step of the way!"},
			{"app_pff_name", "Puzzles for Friends"},
			{"app_pff_desc", "Do you love solving jigsaw puzzles? Puzzles for Friends is for you! Challenge your friends, or just enjoy solving beautiful puzzles from our vast collection."},
			{"app_pd_name", "Puzzled Pets"},
			{"app_pd_desc", "Puzzled Pets is must have for all pet lovers on Facebook."},
			{"app_cg_name", "Charmed Gems"},
			{"app_cg_desc", "The game is played by acquiring gems for your gem bracelet.  Every time you complete a gem bracelet, your receive a puzzle mozaic piece. Enjoy our stunning mozaics!"},
			{"app_fs_name", "Fruity Smash"},
			{"app_fs_desc", "Link three or more fruits of the same color to smash them and achieve diverse objectives. Your puzzle-solving skills will be thoroughly tested!"},
			{"app_aw_name", "Arctic Wind"},
			{"app_aw_desc", "Match three or more items of the same color. Enjoy the challenge and many diverse levels!"},
			{"cashout_welcome_line1", "You can cash out your Lucky Slots winnings and receive valuable game items."},
			{"cashout_welcome_line2", "Click the game on the left to redeem your winnings."},
			{"cashout_welcome_warning", "You need to be logged in with Facebook to cash out."},			
		    {"available_on_mobile", "Also, available on Mobile:"},
		 	{"cashout_not_available", "Cashout to this game is not available right now. Please, try again later. "},			
			{"cashout_for", "just for"},
			{"daily_bonus_time_to_next_bonus", "The next daily bonus will be available in:"},
			{"bonus_sent_title", "You are about to receive  the bonus!"},
			{"bonus_sent_text1", "1. Find FB notification globe at the top right corner of your browser."},
			{"bonus_sent_text2", "2. Click the globe and pick your bonus now."},
			{"feed_interval_sing", "1 minute"},
			{"feed_interval_plur", "{num} minutes"},
			{"feed_interval_never", "Never"},
			{"share_interval_note", "You can control how often you will see the share dialog:"},
			{"heatslots_introtext1", "Lucky Hearts"},
			{"heatslots_introtext2", "Good Luck!"},
			{"goldenlots_introtext1", "Golden Slots"},
			{"goldenlots_introtext2", "Gold, Can you dig it?"},
			{"egyptlots_introtext1", string.Empty},
			{"egyptlots_introtext2", "Happy treasure hunting!"},
			{"card_game_bet_message", "Bet {betNum} for a chance to win {winNum} coins"},
			{"card_game_you_have_gems_message_plur", "You have {num} gems left."},
			{"card_game_you_have_gems_message_sing", "You have 1 gem left."},
			{"card_game_lose_message", "Oops! Try your luck next time."},
			{"card_game_pass_message", "You did not win, but you did not lose either."},
			{"card_game_win_message", "Congratulations! You won {num} coins."},
			{"card_game_pick_to_win", "Pick one card to win or lose"},
			{"status_info_title", "Rewards Status:"},
			{"daily_total_reward", "Total {status} Rewards:"},
			{"unused_gems_gems", "Did you know that you can increase your chances of winning a big prize by eliminating up to 3 unlucky cards using your gems?"},
			{"unused_gems_i_now", "Yes, I know that. Do not show me this dialog again."},
			{"unused_gems_have_left", "You have {num} gems left"}
	};
	
	/// <summary>
	/// Maps each symbol name string, including "7", "J" and "A", to a list of quotes. Cherry has
	/// three quotes and each other symbol has two. The "#" marks are stored as part of each quote
	/// and sit between its phrases. Lookups on a name not listed here throw KeyNotFoundException
	/// unless TryGetValue or ContainsKey is used, and the readonly field, like the text table, only
	/// fixes the reference and not the lists' contents.
	/// </summary>
	public static readonly Dictionary<string,List<string>> symbol = new Dictionary<string,List<string>>(){
		{"Wild", new List<string>(){
				"Where there is# the greatest love,# there are always miracles",
				"Love is composed of# a single soul# inhabiting two bodies"
			}
		},
		{"Super Jure", new List<string>(){
				"The opposite of loneliness,# it's not togetherness.# It is intimacy",
				"Affection is the broadest# basis of a good life"				
			}
		},
		{"Jure", new List<string>(){
				"Love is like a blazing flame,# golden and full of warmth",
				"Romance is the fuel# that keeps love# burning hot"				
			}
		},		
		{"7", new List<string>(){
				"Love is like a mustard seed;# planted by God# and watered by men",
				"Love is# more than a feeling;# it's a state of mind"
			}
		},		
		{"Bar", new List<string>(){
				"You can't be wise# and in love# at the same time",
				"Love is a game# that two can play# and both win"
			}
		},
		{"Queen", new List<string>(){
				"Love reminds you# that nothing# else matters",
				"Love means# never having to say# you're sorry"
			}
		},
		{"King", new List<string>(){
				"Love is a moment# that lasts forever...",
				"Love that is true# never grows old"				
			}
		},
		{"J", new List<string>(){
				"Love is the flower# you've got to# let grow",
				"Love is smiling# on the inside# and out"
			}
		},
		{"A", new List<string>(){				
				"We are most alive# when we are# in love",
				"At the touch of love# everyone becomes# a poet"
			}
		},
		{"Cherry", new List<string>(){
				"The best proof# of love is trust",
				"They do not love# that do not show# their love",
				"The hottest love# has the coldest end"
			}
		}
	};
}
