/*
 * Builds a random, multi-paragraph store-style description for a game name, using the
 * bubble-shooter or block-blast text set according to the project's current game type. Each set is
 * a group of static string arrays: a one-line short pitch, an intro paragraph, and four themed
 * sections. A builder picks one random short pitch and one intro, shuffles the order of the four
 * sections, picks one random variant from each, puts the name into every {0} placeholder, and
 * joins the six pieces with blank lines. Nothing is cached, so two calls with the same name
 * usually give different text.
 */
using UnityEngine;
using System.Collections.Generic;

public class BubbleDescriptions
{
	/// <summary>
	/// Chooses by ProjectSelector.instance.CurrentGameType. BubbleShooter builds from the bubble
	/// set and BlockBlast from the toy blast set. ProjectSelector.instance has to be available
	/// before this is called.
	/// </summary>
	public static string GetDiscription (string gameName)
	{
		// Callers get this empty default for a game type that matches neither branch.
		string text = string.Empty;
		if (ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter) {
			text = bubble_description (gameName);
		}
		if (ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BlockBlast) {
			text = toy_blast_description (gameName);
		}
		return text;
	}

	/// <summary>
	/// One-line pitches for the block-blast set. They contain no {0}, so string.Format returns them
	/// unchanged and the game name never appears in the first piece.
	/// </summary>
	static string[] toy_blast_shorts = new string[] {
		"New Toy Boom Blast puzzle game with 900 splashy levels and sweet jelly jam",
		"Fun Match Two with 900 levels and exciting cookie crush mania time!",
		"900 levels of sugar rush, candy pop, sweet jolly action and fun!",
		"New candy game like never before, match two and make them splash and crush",
		"900 levels packed with sweet splashy jelly time, match two it all that",
		"New Match Two game with revolutionise game play and 900 Jelly Splashing levels!"
	};

	/// <summary>
	/// Intro paragraphs for the block-blast set. One is always placed second, right after the short
	/// pitch, and every {0} in it becomes the game name. A literal brace added to any of these
	/// format strings must be doubled, or string.Format throws a FormatException.
	/// </summary>
	static string[] toy_blast_start = new string[] {
		"{0} is a new Match 2 with sweet 900 levels, NO LIVES and many special surprises to keep you playing for long time!\nunlike other match three games, {0} have mania gameplay that will require strategic thinking to solve the level puzzle and make the toy blast.\nyou will find it fun to play and pop the candy to bring down the toy blast and complete the level.\n",
		"in {0} you tap on 2 similar color candy to make them splash and collect blast toy to complete the 900 boom levels.\nwith special sweet jelly items and surprised you will be jolly when playing {0} forever with NO 5 LIVES system.\nget your candy ready for a new crush with bomb and missiles that will help you solve the level puzzle.\n",
		"Match two or three or more blocks of the same color with NO 5 LIFE SYSTEM to clear the level and collect the toys from where they stuck.\nBut be careful! It is not that easy to save all the toys while your moves are limited! \nYou will solve puzzle to complete the level playing this super addictive game {0}. \nNo more crushing candies, breaking diamonds, crunching cookies or farming. \nBust the blocks and enjoy this colorful adventure!\n"
	};

	/// <summary>
	/// The first of the four block-blast section arrays that get shuffled: levels here, then how to
	/// play, boosters and features. Their lengths may differ, because each pick uses its own
	/// array's Length. Boosters has two variants and the other three arrays have three each.
	/// </summary>
	static string[] toy_blast_levels = new string[] {
		"{0} have 900 amazing levels to play with unique objective and gameplay, you will have to toy blast all the toys,\ncollect all the wonderful sweet candies and cookies, clear the jelly lollipops and to be careful from the chocolate bonbon that can spread and block you,\nthere is also sugar candy that will wrap around your favorite candies and turn them to sugar.\nwhat more can be asked from this excellent game that you must try!\n",
		"Prepare yourself for 900 jolly levels in {0}!, each level is unique and special with many different game types and objectives.\nyou will have to collect all the sweet cookies and swipe the jelly to make the toys fall down and toy blast to clear the level,\nbut you will have to think hard and watch out from the chocolate and cotton candy that takeover your crush candies.\n",
		"{0} have endless content with 900 splash levels, each level specially designed with extra sweetness to be fun and challenging.\nin each level you will have to complete different objectives with special gameplay such as bringing all the toys down to toy blast.\nin others you will have to collect all the jelly and cookie and clear the cotton sugar candy that spread and take over your jam.\n"
	};

	static string[] toy_blast_how_to_play = new string[] {
		"How to play {0} :tap and make match two by matching 2 candy of the same gummy color, matching more then 5 will give you special cookie crush booster.\nno need to switch and splash just touch the screen and they will match and blast and new candy will fall down,\nsome times boxes will fall down and they cannot be matched so you will have to match donuts near them to make them pop,\nother obstacles like the chocolate and the cotton candy sugar and many more will be popped and clear once you make a match near them.\n",
		"{0} is easy to play just tap on two same candy and the will pop and new candy will fall down.\nto clear the ice, lock, chocolate and cotton sugar candy and other obstacles you will have to do a match near them,\nsome of tem spread and take over your candy so you will have to be strategic to solve the level puzzle,\nremember to use the boosters to clear hard to reach cookies.\n",
		"To play {0} all you need to do is match 2 gummy to make them pop and do a match two, when the toy blast new gummy will fall down,\nyou will have to bring all the toys down to make a toy blast in some levels and in others you will have to collect the jelly and cookie to reach the goal,\nto clear obstacles just make match two near them and they will pop and blast, make boom blast of 5 and more candy to get booster that will help you.\n"
	};

	static string[] toy_blast_boosters = new string[] {
		"{0} have wonderful sweet boosters to help you finish the level and clear a whole line to bring down the toy blast.\nmake match two of 5 to get star shooting rockets that will clear a whole line.\nmake match three of 7 to get bomb that will pop and blast all sugar donuts around it,\nmake match two of 9 to get special rainbow color bottle remedy that will change random cake color on screen to gummy color.\nmake more then 11 to create the cookie jam ball that send splashes to candy on screen and make them pop and blast, it will not toy blast.\nyou can also combine boosts to get a super lollipop boosts that clear all the jelly.\n",
		"{0} have wonderful sweet boosters that can reach hard to get places to bring down the toy blast.\nmake match two of 5 to get star shooting rockets that will clear a whole line of fruit jelly.\nmake match three of 7 to get gummy bomb that will pop and blast all the cotton candy sugar around it,\nmake match two of 9 to get special rainbow color bottle remedy filled with cookies that will change random cake color on screen to gummy color.\nmake match of more then 11 to create the jelly splash ball that send splashes to candy on screen and make them pop and blast, it will not toy blast.\nyou can also combine boosts to get a super sugar fruit boosts that clear all the gummy.\n"
	};

	static string[] toy_blast_features = new string[] {
		"{0} have many special features to unlock:\nrainbow brush will color boom all the candy in the area and change them to different gummy color.\nsugar hammer will crush and splash candy and donuts but it cant make toy blast.\nmagic witch saga star wand will cast a spell on a candy and make it crush and boom\nchocolate bars and sugar cotton candy can spread and take over your gummy so make sure to make match two near them to make them toy blast.\n",
		"We made {0} very special with features to unlock:rainbow brush will splash and boom all the candy in the area and change them to different sugar rush color.\nsugar hammer will crush and splash candy and cookie but it cant make toy blast.\nmagic witch saga star wand will cast a spell on a gummy and make it crush and boom\nchocolate bars and sugar cotton candy can spread and take over your gummy so make sure to make match two near them to make them toy blast.\n",
		"In {0} you will find special features to unlock:rainbow brush will blast boom all the candy in the area and change them to different sugar fruit color.\ncake hammer will crush and splash candy and gummy but it cant make toy blast.\nmagic witch saga star wand will cast a spell on a jelly jam and make it crush and boom\nchocolate bars and sugar cotton candy can spread and take over your donuts so make sure to make match two near them to make them toy blast.\n"
	};

	/// <summary>
	/// Twelve one-line pitches for the bubble set. Like the block-blast pitches they have no {0},
	/// so the name is not inserted.
	/// </summary>
	static string[] bubbles_shorts = new string[] {

		"New Bubble Blast Game, classic bubble shooter puzzle game",
		"Pop bubbles by shooting balls to match 3 color at this bubbles shooter pop game",
		"Play bubble shooter and shoot to burst! Amazing levels and unique bubbles",
		"Bubbles Shooter game with exciting new levels and design, just a pop ball fun",
		"The classic bubble shooter game with lots of levels and elements to bring fun",
		"Play Bubble Shooter the pop bubbles matching ball classic puzzle game",
		"bubble shooter game with lots of puzzle levels to keep you bursting bubbles",
		"Shoot bubbles to match three or more bubbles to burst and advance levels",
		"Bubbles Shooter game is the most addictive bubble shooting game ever!",
		"Can you handle the bubble shooter levels with ton of puzzles, popping & breaking",
		"New classic Shooting Bubble Buster game with many great levels",
		"Pop bubbles in any weather with NEW kind of bubbles like never seen before!"
	};

	/// <summary>
	/// Bubble intros, always placed second. Unlike the block-blast texts they do not end in a
	/// newline, so the three newlines of the join are the only separation between pieces.
	/// </summary>
	static string[] bubbles_first = new string[]{
		"{0} is a great new bubble shooter game, like the classic bubble shooter and arcade bubble shooter version every one loves.\nin {0} you will have many levels and unique features that make it better then the other bubble shooter game,\nin {0} you dont just burst bubbles and finish the level, here you have very special levels design and unique ball mechanic\nthat will keep you playing for long time",
		"{0} is a new and improved version of the classic bubble shooter game with many interesting puzzle levels that have never seen before.\nit is one of the best bubble shooter games on the store and it has many special balls to shoot and pop and many beautiful color and interesting design.\n{0} will keep you playing for long time because it is very fun for all ages from a game for kid,girl,boy to grown up people",
		"{0} is a free new buble shooter game with many great puzzle levels that you will have to clear and burst all the bubbles to pass.\nthis bubble shooter game have many features like the classic bubble shooter game and mutch more then just make a match all the time.\n{0} will keep you thinking and planning how to complete the interesting levels with mutch fun and addiction"
	};

	/// <summary>
	/// The first of the four bubble section arrays that get shuffled: levels, features, how to play
	/// and boosts, each with three variants.
	/// </summary>
	static string[] bubbles_levels = new string[] {
		"{0} will keep you playing for long time with many unique levels,\neach level is specially designed to be fun and strategic and better then before,\nin each level you will have to figure out the bubble puzzle and how to pop all the balls.",
		"{0} have many interesting puzzle levels, you will have to clear all bubbles to finish the level,\nsome balls are hard to reach and will keep you planning your moves in order to pop and burst all balls in the level",
		"Play {0} with lots of addicting levels that have many special balls that wont be easy to pop,\nyou will have to think how to solve the bubble puzzle in order to blast and pop all the bubbles\nan continue to the next great popping level"
	};

	static string[] bubbles_features = new string[] {
		"{0} is specially designed with unique bubble balls to pop, such as:\nSpike Ball - pop and burst every thing it touches and doest do a match of 3 bubbles\nIce Ball - pop balls next to it and it will convert to their color\nQuestion Ball - every time you shoot your bubble the color of the question ball will change\nCloud Ball - make a match of at least 3 of the same color as the cloud ball next to it to make it pop\nWood Ball - you will have to burst all the bubbles around it to make it fall down, this ball cannot be matched\nand many more!!!",
		"We have created in {0} a special unique puzzle levels with special balls such as:Spike Bubble - shoot a bubble next to it and if it doesn't match and pop then it will be burst by the spike\nIce Ball - when you will pop you bubbles next to it, it will make it become like their color\nQuestion Ball - this special bubble will change it color every turn so think hard and plane your moves\nCloud Ball - to pop it you will have to make a connection of at least 3 of the same color next to it and burst them\nWood Ball - cannot be match, can only be destroyed if you make it fall down to using the special boosts\nand many more!!!",
		"{0} is not like all other plain bubble shooter game, {0} have special bubbles:Spike Bubble - shoot at it and didn't make a match? The bubble will burst\nIce Ball - change it color to the color of the bubbles that were popped next to it\nQuestion Ball - will change it color every time you shoot a new bubble\nCloud Ball - it will have to be a part of a bubble match in order for it to be popped\nWood Ball - cannot be popped, only make it fall down or burst using the boosts\nand many more!!!"
	};

	static string[] bubbles_howtoplay = new string[] {
		"How to play {0} ? Shoot bubbles by tapping the game board with your finger and choosing the direction you want the ball to be headed,\nyou can tap and hold your finger on the screen to see the dots aim that show where the ball will go to.\nwhen you shoot a bubble you can aim on the walls on the side of  the screen to make it bounce and change direction.\nshoot bubbles and make them hit similar color bubbles to make then pop and burst,\nin order to do that you will have to make a connection of atleast match 3 of the same color,\nmake a connection of more then 3 to charge up your boosts that will help you overcome difficult puzzle levels and reach bubbles that are behind obstacles",
		"{0} is similar to the old school classic and arcade bubble shooters, shoot bubbles at a matching color bubble and make a match of atleast 3 with the same color\nto make them burst, every buble you burst will charge your boosts that you can then blast where ever you choose to in order to clear the levels and get rid of\nhard to reach places, just tap the screen to shoot a bubble, tap and hold to see the aim direction.\nremmember you can bounce balls from the side of the screen\nand hit bubbles you couldn't hit with a straight line",
		"{0} is played like a classic bubble shooter game. Tap and hold your finger on the game board to see the aim direction with beautiful dots in the same color of your bubble,\nrelease your finger to make the bubble blast in the direction you chosen to, remember you can bounce bubbles from the side of the screen and make it change direction\n to reach hard to get places that a straight line couldn't do, pop 3 or more balls from the same color next to it and clear the level, every bubble you pop will\ncharge you boosts that will help you clear hard to reach bubbles and obstacles"
	};

	static string[] bubbles_boosts = new string[]{
		"{0} have many Unique Boosts the will help you complete each level:\nSuper Ball - Burst every thing in its way\nBomb Ball - Blast and Explode when it hit other bubblesSuper Aim - make the aiming dots longer and more precise to show you clearly where your ball will hit",
		"{0} is created with great boosts to pop and burst difficult bubbles:\nSuper Ball - Shoot this bubble to pop all balls it touches in its path\nBomb Ball - Pop and Burst all bubbles around it when it hitSuper Aim - special dots aim that show you where your ball will clearly hit even if it bounce from sides",
		"in {0} you can gain and use special boosts:\nSuper Ball - blast it in the direction you want to pop all bubbles and special bubble obstacles in the way\nBomb Ball - can be bounced from the sides and pop every thing it touchesSuper Aim - dots aim that show where the ball will hit accurately" };

	/// <summary>
	/// Puts the block-blast description together in a fixed layout: short pitch, intro, then the
	/// four sections in random order, which makes six pieces in all.
	/// </summary>
	static string toy_blast_description (string a_gameName)
	{
		// Holds the raw pieces in output order. The game name is filled in only in the final loop.
		List<string> list = new List<string> ();

		// Random.Range with int bounds excludes the upper bound, so with six shorts the index is 0
		// to 5.
		list.Add (toy_blast_shorts [UnityEngine.Random.Range (0, toy_blast_shorts.Length)]);
		list.Add (toy_blast_start [UnityEngine.Random.Range (0, toy_blast_start.Length)]);

		// The list holds references to the static arrays themselves. Swapping slots reorders the
		// sections without changing those arrays.
		List<string[]> sections = new List<string[]> ();

		sections.Add (toy_blast_levels);
		sections.Add (toy_blast_features);
		sections.Add (toy_blast_how_to_play);
		sections.Add (toy_blast_boosters);

		// Twenty random swaps of two slots mix the order. For example, index 0 and index2 3 turn
		// levels, features, how to play, boosters into boosters, features, how to play, levels.
		// Drawing the same slot twice leaves the order unchanged for that round.
		for (int i = 0; i < 20; i++) {
			int index = UnityEngine.Random.Range (0, sections.Count);
			int index2 = UnityEngine.Random.Range (0, sections.Count);

			string[] value = sections [index];

			sections [index] = sections [index2];
			sections [index2] = value;
		}

		// After the shuffle, one random variant is taken from each section, so each section adds
		// exactly one paragraph and none repeats. The two-variant boosters array gives entry 0 or
		// 1.
		for (int j = 0; j < sections.Count; j++) {
			int entry = UnityEngine.Random.Range (0, sections [j].Length);
			list.Add (sections [j] [entry]);
		}
		// Every piece, including the first, is prefixed with three newlines, so the result begins
		// with blank lines. string.Format replaces {0} with a_gameName.
		string text = string.Empty;
		for (int l = 0; l < list.Count; l++) {
			text = text + "\n\n\n" + string.Format (list [l], a_gameName);
		}

		return text;
	}

	/// <summary>
	/// Same construction as toy_blast_description, using the bubble arrays: one of twelve shorts,
	/// one of three intros, then levels, features, how to play and boosts in shuffled order.
	/// </summary>
	static string bubble_description (string a_gameName)
	{
		List<string> list = new List<string> ();

		list.Add (bubbles_shorts [UnityEngine.Random.Range (0, bubbles_shorts.Length)]);
		list.Add (bubbles_first [UnityEngine.Random.Range (0, bubbles_first.Length)]);

		List<string[]> sections = new List<string[]> ();

		sections.Add (bubbles_levels);
		sections.Add (bubbles_features);
		sections.Add (bubbles_howtoplay);
		sections.Add (bubbles_boosts);

		// The same twenty-swap mix over four slots.
		for (int i = 0; i < 20; i++) {
			int index = UnityEngine.Random.Range (0, sections.Count);
			int index2 = UnityEngine.Random.Range (0, sections.Count);

			string[] value = sections [index];

			sections [index] = sections [index2];
			sections [index2] = value;
		}

		// Every bubble section array holds three variants, so entry is 0, 1 or 2.
		for (int j = 0; j < sections.Count; j++) {
			int entry = UnityEngine.Random.Range (0, sections [j].Length);
			list.Add (sections [j] [entry]);
		}
		// Joined the same way, with three newlines before each formatted piece.
		string text = string.Empty;
		for (int l = 0; l < list.Count; l++) {
			text = text + "\n\n\n" + string.Format (list [l], a_gameName);
		}

		return text;
	}
}
