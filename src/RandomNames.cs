/*
 * Fills a public string list with a fixed pool of 291 names, then hands a separate copy of it to
 * the opponent manager reached through GameManager.Instance. Nothing runs on its own: other code
 * must call DeclareNames. The copy is taken only at its end, so the manager sees exactly the
 * entries present after that call. The pool is built in three blocks in a fixed order, which fixes
 * each entry's index: full two-part names first, then lowercase joined handles, then single first
 * names. The Update method is empty, so the component has no per-frame behaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

/// <summary>
/// A MonoBehaviour, so it must sit on a GameObject, and callers reach DeclareNames through a
/// reference to that component.
/// </summary>
public class RandomNames : MonoBehaviour
{
	/// <summary>
	/// Public, so Unity serializes it and shows it in the Inspector. Any entries placed there are
	/// kept and end up ahead of everything DeclareNames appends, which shifts all later indices by
	/// that count. The initializer means the list exists before DeclareNames first adds to it.
	/// </summary>
	public List<string> randomNames = new List<string>();
	/// <summary>
	/// Appends only and never clears, so each call adds all 291 entries again. Starting from an
	/// empty list, one call leaves 291 items and a second leaves 582, with every name appearing
	/// twice. The order of the Add calls is the order of the final list, and the copy at the end
	/// reflects whatever the list holds at that moment.
	/// </summary>
	public void DeclareNames()
	{
		// First block: fourteen runs of ten first-and-last names, 140 entries in all, filling
		// indices 0 to 139 when the list starts empty. The blank lines only split the runs into
		// groups of ten and have no effect on the result.
		randomNames.Add("Qiana Backes");
		randomNames.Add("Christiane Rives");
		randomNames.Add("Hildegard Marshburn");
		randomNames.Add("Meredith Stansell");
		randomNames.Add("Shanon Delfino");
		randomNames.Add("Arie Loflin");
		randomNames.Add("Dominque Castle");
		randomNames.Add("Donnette Leja");
		randomNames.Add("Renea Raynor");
		randomNames.Add("Shaina Guion");

		randomNames.Add("Blanca Kirkman");
		randomNames.Add("Gena Burkart");
		randomNames.Add("Laurette Parker");
		randomNames.Add("Gerri Garibay");
		randomNames.Add("Lilliam Wisner");
		randomNames.Add("Giuseppe Dann");
		randomNames.Add("Madelene Muir");
		randomNames.Add("Beryl Levett");
		randomNames.Add("Laurinda Binette");
		randomNames.Add("Jeffry Koh");

		randomNames.Add("Zelda Christoff");
		randomNames.Add("Alexa Pingree");
		randomNames.Add("Ines Sacks");
		randomNames.Add("Candice Culton");
		randomNames.Add("Leroy Roseboro");
		randomNames.Add("Omer Nigro");
		randomNames.Add("Michelle Kulas");
		randomNames.Add("Cyrstal Lisk");
		randomNames.Add("Murray Celestine");
		randomNames.Add("Iris Monday");

		randomNames.Add("Genaro Bedgood");
		randomNames.Add("Chauncey Layne");
		randomNames.Add("Larita Funk");
		randomNames.Add("Lavina Mcafee");
		randomNames.Add("Gloria Mahr");
		randomNames.Add("Errol Sponsler");
		randomNames.Add("Vivien Christen");
		randomNames.Add("Mary Khalil");
		randomNames.Add("Lauryn Felice");
		randomNames.Add("Bronwyn Elsen");

		randomNames.Add("Sumiko Reveles");
		randomNames.Add("Elinore Flemming");
		randomNames.Add("Marco Phillippe");
		randomNames.Add("Teisha Zawislak");
		randomNames.Add("Tristan Wafer");
		randomNames.Add("Alecia Hodnett");
		randomNames.Add("Kendal Divine");
		randomNames.Add("Layne Najera");
		randomNames.Add("Joline Stanton");
		randomNames.Add("Quentin Hamill");

		randomNames.Add("Despina Dery");
		randomNames.Add("Ramona Richer");
		randomNames.Add("Arnoldo Akins");
		randomNames.Add("Golden Grissom");
		randomNames.Add("Barbar Bohn");
		randomNames.Add("Roselle Ridley");
		randomNames.Add("Sebrina Swayze");
		randomNames.Add("Micah Moe");
		randomNames.Add("Darell Dombrowski");
		randomNames.Add("Alesha Aichele");

		randomNames.Add("Karla Kang");
		randomNames.Add("Tatyana Tyre");
		randomNames.Add("Kelvin Kerlin");
		randomNames.Add("Reid Reider");
		randomNames.Add("Reynaldo Ridenhour");
		randomNames.Add("Jerica Johnsen");
		randomNames.Add("Ashleigh Abdallah");
		randomNames.Add("Chad Cogley");
		randomNames.Add("Emilia Ewert");
		randomNames.Add("Jill Jetter");

		randomNames.Add("Harriette Huskins");
		randomNames.Add("Kathie Kok");
		randomNames.Add("Carolee Crutcher");
		randomNames.Add("Tiffani Tonkin");
		randomNames.Add("Matthew Millikin");
		randomNames.Add("Donte Dawn");
		randomNames.Add("Dave Desantis");
		randomNames.Add("Felicita Febus");
		randomNames.Add("Junko Juan");
		randomNames.Add("Tawana Thormahlen");

		randomNames.Add("Rochel Root");
		randomNames.Add("Juliette Jury");
		randomNames.Add("Adele Alcantar");
		randomNames.Add("Charise Cafferty");
		randomNames.Add("Izola Isaacson");
		randomNames.Add("Nedra Nicosia");
		randomNames.Add("Irish Islas");
		randomNames.Add("Carma Cagney");
		randomNames.Add("Eli Ekstrom");
		randomNames.Add("Drucilla Dice");

		randomNames.Add("Renetta Marton");
		randomNames.Add("Fairy Rochford");
		randomNames.Add("Chaya Hepworth");
		randomNames.Add("Celsa Heitzman");
		randomNames.Add("Emely Ding");
		randomNames.Add("Adelina Folden");
		randomNames.Add("Michaele Seelye");
		randomNames.Add("Valorie Robson");
		randomNames.Add("Jeanna Wierenga");
		randomNames.Add("Lionel Dinardo");

		randomNames.Add("Kip Hotard");
		randomNames.Add("Carin Koerner");
		randomNames.Add("Rossana Schunk");
		randomNames.Add("Pearly Ledger");
		randomNames.Add("Lyndon Puckett");
		randomNames.Add("Cecile Klass");
		randomNames.Add("Melva Gries");
		randomNames.Add("Janae Erikson");
		randomNames.Add("Johnie Consolini");
		randomNames.Add("Patsy Lafave");

		randomNames.Add("Victor Bonifacio");
		randomNames.Add("Deidre Duarte");
		randomNames.Add("Jamila Paulo");
		randomNames.Add("Billie Visconti");
		randomNames.Add("Cher Ewalt");
		randomNames.Add("Delaine Kubota");
		randomNames.Add("Malorie Bowling");
		randomNames.Add("Florentina Smythe");
		randomNames.Add("Aura Cozad");
		randomNames.Add("Ricky Ryburn");

		randomNames.Add("Maye Opitz");
		randomNames.Add("Claudie Schoenrock");
		randomNames.Add("Daina Birch");
		randomNames.Add("Dacia Panetta");
		randomNames.Add("Cassey Crepeau");
		randomNames.Add("Rozella Hubert");
		randomNames.Add("Stephan Brakefield");
		randomNames.Add("Dionne Ishikawa");
		randomNames.Add("Celine Pearl");
		randomNames.Add("Camila Moffett");

		randomNames.Add("Alicia Kaczor");
		randomNames.Add("Saran Willits");
		randomNames.Add("Alesia Calhoun");
		randomNames.Add("Maxima Lindemann");
		randomNames.Add("Darnell Pick");
		randomNames.Add("Tristan Danner");
		randomNames.Add("Caren Bow");
		randomNames.Add("Dionna Westling");
		randomNames.Add("Iona Cothron");
		randomNames.Add("Katherin Mailhot");

		// Second block: ten runs of ten lowercase handles with no spaces, 100 entries at indices
		// 140 to 239 when the list starts empty. As in the other blocks, List.Add does no
		// duplicate check, so the same string may occur more than once and each occurrence is a
		// separate entry.
		randomNames.Add("bathtubmussel");
		randomNames.Add("poodlejaguar");
		randomNames.Add("unlockcurlew");
		randomNames.Add("ferrybustard");
		randomNames.Add("skisheep");
		randomNames.Add("unicornboa");
		randomNames.Add("sosmoorhen");
		randomNames.Add("avocetscorpion");
		randomNames.Add("desertarcherfish");
		randomNames.Add("balloondingo");

		randomNames.Add("dovesmushroom");
		randomNames.Add("toucanabcd");
		randomNames.Add("helicopterchamois");
		randomNames.Add("opossummailbox");
		randomNames.Add("raccoonmetro");
		randomNames.Add("pursebobolink");
		randomNames.Add("lizardavocado");
		randomNames.Add("speakergreyhound");
		randomNames.Add("blackfishcouch");
		randomNames.Add("bongoscissors");

		randomNames.Add("impstarling");
		randomNames.Add("hammerflyingfish");
		randomNames.Add("paperclipsshads");
		randomNames.Add("amphorapheasant");
		randomNames.Add("haircutshrimp");
		randomNames.Add("beercub");
		randomNames.Add("hartebeesttomato");
		randomNames.Add("aquariuspelican");
		randomNames.Add("parrotpaperclip");
		randomNames.Add("vipercactus");

		randomNames.Add("jackrabbitfrog");
		randomNames.Add("marejoystick");
		randomNames.Add("tennislinnet");
		randomNames.Add("linkwildebeest");
		randomNames.Add("ostrichtongue");
		randomNames.Add("elanddancer");
		randomNames.Add("leverettangerine");
		randomNames.Add("enveloperobin");
		randomNames.Add("skiertuna");
		randomNames.Add("antelopeheartbeat");

		randomNames.Add("pandarat");
		randomNames.Add("beeguillemot");
		randomNames.Add("magpiecake");
		randomNames.Add("watermelonthrush");
		randomNames.Add("cobrapenguin");
		randomNames.Add("bacteriaambulance");
		randomNames.Add("clocktapir");
		randomNames.Add("turkeyconie");
		randomNames.Add("hoopoeabc");
		randomNames.Add("headphoneshawk");

		randomNames.Add("lizardblugs");
		randomNames.Add("crottedmoorhen");
		randomNames.Add("pobstercockatoo");
		randomNames.Add("hoopoemeen");
		randomNames.Add("blentalvole");
		randomNames.Add("pomachopossum");
		randomNames.Add("roedeerputtonous");
		randomNames.Add("archerfishspingly");
		randomNames.Add("bobertscolt");
		randomNames.Add("strellpython");

		randomNames.Add("bapperfish");
		randomNames.Add("lionwarkened");
		randomNames.Add("tredgedingo");
		randomNames.Add("greyhoundwimping");
		randomNames.Add("bedgegibbon");
		randomNames.Add("funghamster");
		randomNames.Add("buffalodanting");
		randomNames.Add("sluddyseahorse");
		randomNames.Add("smottleboa");
		randomNames.Add("scroorant");

		randomNames.Add("pelicanfickens");
		randomNames.Add("plugbyswift");
		randomNames.Add("twickswoodchuck");
		randomNames.Add("gneethleveret");
		randomNames.Add("spoonbillbave");
		randomNames.Add("licefrancing");
		randomNames.Add("mothlublic");
		randomNames.Add("scunkensmelt");
		randomNames.Add("leopardfrox");
		randomNames.Add("pigtider");

		randomNames.Add("hogstown");
		randomNames.Add("brillybass");
		randomNames.Add("jottishheron");
		randomNames.Add("shoftingtortoise");
		randomNames.Add("owlfabbit");
		randomNames.Add("kapidrup");
		randomNames.Add("sleatavocet");
		randomNames.Add("flyrejackrabbit");
		randomNames.Add("flackboardwombat");
		randomNames.Add("locustblazor");

		randomNames.Add("blitchcheetah");
		randomNames.Add("snindwigeon");
		randomNames.Add("maresleasel");
		randomNames.Add("blumpetplover");
		randomNames.Add("yudgedolphin");
		randomNames.Add("elandglacked");
		randomNames.Add("dindowsgoose");
		randomNames.Add("kittendaves");
		randomNames.Add("turkeypoes");
		randomNames.Add("cranesnushy");



		// Third block: five runs of ten single-word names, 50 entries at indices 240 to 289 when
		// the list starts empty, followed by one final entry.
		randomNames.Add("January");
		randomNames.Add("Shawn");
		randomNames.Add("Arnold");
		randomNames.Add("Stacia");
		randomNames.Add("Shonda");
		randomNames.Add("Adam");
		randomNames.Add("Stefani");
		randomNames.Add("Fransisca");
		randomNames.Add("Naoma");
		randomNames.Add("Sharonda");

		randomNames.Add("Astrid");
		randomNames.Add("Melynda");
		randomNames.Add("Oren");
		randomNames.Add("hogstown");
		randomNames.Add("Arminda");
		randomNames.Add("Sanjuanita");
		randomNames.Add("Petrina");
		randomNames.Add("Oscar");
		randomNames.Add("Jessi");
		randomNames.Add("Michaela");

		randomNames.Add("Reagan");
		randomNames.Add("Kareem");
		randomNames.Add("Frank");
		randomNames.Add("Shirlee");
		randomNames.Add("Ngan");
		randomNames.Add("Major");
		randomNames.Add("Melani");
		randomNames.Add("Austin");
		randomNames.Add("Ida");
		randomNames.Add("Tu");

		randomNames.Add("Michelle");
		randomNames.Add("Calandra");
		randomNames.Add("Karry");
		randomNames.Add("Conception");
		randomNames.Add("Bobbye");
		randomNames.Add("Britta");
		randomNames.Add("Virgilio");
		randomNames.Add("Gisela");
		randomNames.Add("Cristopher");
		randomNames.Add("Chasity");

		randomNames.Add("Marget");
		randomNames.Add("Winnifred");
		randomNames.Add("Brad");
		randomNames.Add("Rodolfo");
		randomNames.Add("Darlena");
		randomNames.Add("Chun");
		randomNames.Add("Lanny");
		randomNames.Add("Laronda");
		randomNames.Add("Kati");
		randomNames.Add("Marylouise");

		// The lone last entry lands at index 290, which brings the total appended per call to 140
		// + 100 + 51 = 291.
		randomNames.Add("Salvatore");

		// Builds a new List from the current contents, so later Add or Remove calls on randomNames
		// do not change the manager's list and vice versa; the string objects themselves are
		// shared. Whatever list the manager held before is replaced, not merged.
		// GameManager.Instance and its oppManager are both dereferenced here, so they must be
		// reachable when DeclareNames runs.
		GameManager.Instance.oppManager.duplicatedRandomNames = new List<string>(randomNames);
	}
	/// <summary>
	/// Empty, so it does no work each frame.
	/// </summary>
	void Update()
	{

	}
}
