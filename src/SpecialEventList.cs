/*
 * Registers a fixed schedule of timed game events with SpecialEvents, one AddEvent call per entry,
 * each built from an event type, a start DateTime, an end DateTime, a title and a message body.
 * The calls come in two blocks, each in ascending start order. The first holds windows of two to
 * twelve hours with a gameplay type. The second holds entries of type NONE whose start equals
 * their end. Nothing here reads the clock or checks whether windows overlap.
 */
using System;

public static class SpecialEventList
{
	/// <summary>
	/// Adds every entry in one pass with no conditions, so each call of this method passes the same
	/// entries to AddEvent again. The DateTime values are built without a DateTimeKind and so carry
	/// Kind Unspecified, which leaves the choice between local time and UTC to whatever compares
	/// them with the clock.
	/// </summary>
	public static void SetUpEvents()
	{
// An entry spans start to end: here 15:00 to 19:00 gives four hours. The message body repeats that
// length in words, so a change to either DateTime needs the same change in the text.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDistanceMinigames,         new DateTime(2016,  3, 16, 15,  0, 0), new DateTime(2016,  3, 16, 19,  0, 0), "Konkurs Kapsel Run 2", "Przez najbliższe 4 godziny dystans w grach konkursowych mnożony jest razy 2. Nie zwlekaj wejdź do gry!"));
// 14:00 to 22:00 on the same day is an eight-hour window, which matches the eight hours the body
// quotes.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDistanceMinigames,         new DateTime(2016,  3, 18, 14,  0, 0), new DateTime(2016,  3, 18, 22,  0, 0), "Uwaga ostatnia prosta w Kapsel Run 2!", "Szalony bieg. Przez 8 godzin wartość dystansu w grach konkursowych mnożona jest dwukrotnie. Graj i wygraj!"));
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.FreeMinigameEntry,               new DateTime(2016,  3, 23, 15,  0, 0), new DateTime(2016,  3, 23, 19,  0, 0),"Konkurs Kapsel Run 2", "Dzisiaj od godziny 15:00 do godziny 19:00 wjazd do minigier jest za free! Działaj w konkursach. " ));
// 15:00 to 21:00 gives the six hours stated in the body. The title repeats across entries, so a
// title does not identify an event.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.FreeMinigameEntry,               new DateTime(2016,  3, 25, 15,  0, 0), new DateTime(2016,  3, 25, 21,  0, 0), "Kluczowe 6 godzin w Kapsel Run 2", "Przez najbliższe 6 godzin grasz ile chcesz w gry konkursowe. Nie potrzeba żadnych kapsli. Działaj."));
// Here the body states the clock hours, 15:00 to 19:00, rather than a duration, so it must follow
// either end if that end moves.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDiamonds,                  new DateTime(2016,  3, 30, 15,  0, 0), new DateTime(2016,  3, 30, 19,  0, 0), "UWAGA!!!", "Podwójna wartość diamentów! Dzisiaj od godziny 15:00 do godziny 19:00 . Będzie się działo!"));
// A window that ends at midnight is written as hour 0 of the following day, because the DateTime
// constructor accepts hours 0 to 23 and throws ArgumentOutOfRangeException for 24. So 16:00 to
// next-day 00:00 yields the eight hours given in the body.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDiamonds,                  new DateTime(2016,  4,  1, 16,  0, 0), new DateTime(2016,  4,  2,  0,  0, 0), "Szalone 8 godzin w Kapsel Run 2!", "Przez najbliższe 8 godzin każdy zdobyty diament ma podwójną wartość. Wchodź do gry i walcz!"));
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDistanceMinigames,         new DateTime(2016,  4,  6, 16,  0, 0), new DateTime(2016,  4,  6, 20,  0, 0),"Liczy się każdy metr!", "Każdy przebyty dystans w grach konkursowych mnożymy dwukrotnie przez najbliższe 4 godziny."));
// 19:00 to next-day 00:00 gives five hours, the figure in this body. The same title and body
// appear again later in the list with a different window.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDistanceMinigames,         new DateTime(2016,  4,  8, 19,  0, 0), new DateTime(2016,  4,  9,  0,  0, 0),"Nocne bieganie", "Przez najbliższe 5 godzin każdy metr mnożymy dwukrotnie w grach konkursowych. Graj nie zasypiaj !"));
// 12:00 to next-day 00:00 gives twelve hours, which is the longest window in the list. Several
// FreeMinigameEntry entries later reuse it.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.FreeMinigameEntry,               new DateTime(2016,  4, 13, 12,  0, 0), new DateTime(2016,  4, 14,  0,  0, 0),"Free Entry",     "Przez następne 12 godzin wjazd do gier konkursowych jest za free. Graj i wygrywaj!"));
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.FreeMinigameEntry,               new DateTime(2016,  4, 15, 19,  0, 0), new DateTime(2016,  4, 16,  0,  0, 0),"Graj Kapsel Run 2",     "Przez najbliższe 5 godzin każdy bawi się jak chce. Wejście do gier konkursowych za free."));
// 20:00 to 22:00 gives two hours, which ties for the shortest gameplay window in the list, and the
// body quotes the same two hours.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDiamonds,                  new DateTime(2016,  4, 20, 20,  0, 0), new DateTime(2016,  4, 20, 22,  0, 0), "Konkurs Kapsel Run 2", "Przez następne 2 godziny każdy znaleziony diament mnożymy x2. Graj i wygrywaj!"));
// 18:00 to next-day 00:00 gives six hours, but the body names the span as running until midnight,
// not as a count of hours.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDiamonds,                  new DateTime(2016,  4, 22, 18,  0, 0), new DateTime(2016,  4, 23,  0,  0, 0), "Konkurs Kapsel Run 2", "Od godziny 18:00 do północy wartość diamentów mnożymy x2."));
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.FreeMinigameEntry,               new DateTime(2016,  4, 28, 15,  0, 0), new DateTime(2016,  4, 28, 19,  0, 0), "Level Up!","Dzisiaj od godziny 15:00 do godziny 19:00 wjazd do minigier jest za free! Działaj w konkursach"));
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.FreeMinigameEntry,               new DateTime(2016,  5, 13, 12,  0, 0), new DateTime(2016,  5, 14,  0,  0, 0),"To Twój szczęśliwy dzień!","Przez następne 12 godzin wjazd do gier konkursowych jest za free. Graj!"));
// 10:00 to 18:00 gives eight hours, and the body text is word for word the same as an earlier
// DoubleDiamonds entry that also lasts eight hours.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDiamonds,                  new DateTime(2016,  5, 26, 10,  0, 0), new DateTime(2016,  5, 26, 18,  0, 0), "O mamo!", "Przez najbliższe 8 godzin każdy zdobyty diament ma podwójną wartość. Wchodź do gry i walcz!"));
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDistanceMinigames,         new DateTime(2016,  6,  1, 15,  0, 0), new DateTime(2016,  6,  1, 19,  0, 0),"Zróbmy coś głupiego!", "Każdy przebyty dystans w mini grach mnożymy dwukrotnie przez najbliższe 4 godziny."));
// First use of FreeBridgeEntry. Its 12:00 to 18:00 window gives six hours, and the body names the
// bridge mini game rather than all contest games.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.FreeBridgeEntry,                 new DateTime(2016,  6, 16, 12,  0, 0), new DateTime(2016,  6, 16, 18,  0, 0),"Ogarnij to!","Przez najbliższe 6 godzin wejście do mini gry pomosty za free. Nie potrzeba żadnych kapsli. Działaj."));
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDistanceMinigames,         new DateTime(2016,  6, 24, 14,  0, 0), new DateTime(2016,  6, 24, 22,  0, 0),"Zabawa dopiero się zaczyna!", "Szalony bieg. Przez 8 godzin wartość dystansu w grach konkursowych mnożona jest dwukrotnie. "));
// 10:00 to 15:00 gives five hours, and the body states both clock hours, so it has to be kept in
// step with both ends.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDiamonds,                  new DateTime(2016,  7, 13, 10,  0, 0), new DateTime(2016,  7, 13, 15,  0, 0), "Diamentowa droga", "Podwójna wartość diamentów! Dzisiaj od godziny 10:00 do godziny 15:00 . Będzie się działo!"));
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.FreeMinigameEntry,               new DateTime(2016,  7, 18, 12,  0, 0), new DateTime(2016,  7, 19,  0,  0, 0), "Coraz lepiej Ci idzie", "Przez następne 12 godzin wjazd do gier konkursowych jest za free. Graj!"));
// FreeKiteEntry appears only in this entry. 18:00 to next-day 00:00 gives the six hours the body
// quotes.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.FreeKiteEntry,				     new DateTime(2016,  8,  4, 18,  0, 0), new DateTime(2016,  8,  5,  0,  0, 0), "Na kite?", "Przez najbliższe 6 godzin wejście do mini gry kite za free. Nie potrzeba żadnych kapsli. Działaj."));
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.FreeBridgeEntry,                 new DateTime(2016,  8, 13, 16,  0, 0), new DateTime(2016,  8, 13, 22,  0, 0), "Dzisiaj wieczorem?", "Przez najbliższe 6 godzin wejście do mini gry pomosty za free. Nie potrzeba żadnych kapsli. Działaj."));
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.FreeMinigameEntry,               new DateTime(2016,  9, 13, 14,  0, 0), new DateTime(2016,  9, 13, 20,  0, 0), "Baw się do końca!", "Przez najbliższe 6 godzin wejście do mini gier za free. Nie potrzeba żadnych kapsli. Działaj."));
// TripleDiamonds appears only in this entry, with a six-hour window from 12:00 to 18:00. Its body
// states a multiplier of three, where the DoubleDiamonds bodies state two.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.TripleDiamonds,                  new DateTime(2016,  9, 23, 12,  0, 0), new DateTime(2016,  9, 23, 18,  0, 0), "Czekam na Twój ruch", "Przez następne 6 godzin każdy znaleziony diament mnożymy x3. Graj!"));
// DoubleSpecialCaps appears only in this entry, with a six-hour window from 12:00 to 18:00, and
// the body quotes six hours.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleSpecialCaps,               new DateTime(2016, 10, 11, 12,  0, 0), new DateTime(2016, 10, 11, 18,  0, 0), "Dać Ci kapsla?", "Przez najbliższe 6 godzin każdy zebrany srebrny i złoty kapseł monoży się x2"));
// 12:00 to 14:00 gives two hours, the other of the two shortest gameplay windows.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDiamonds,                  new DateTime(2016, 10, 20, 12,  0, 0), new DateTime(2016, 10, 20, 14,  0, 0), "Łap okazję!", "Przez następne 2 godziny każdy znaleziony diament mnożymy x2. "));
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDistanceMinigames,         new DateTime(2016, 11,  4, 19,  0, 0), new DateTime(2016, 11,  5,  0,  0, 0), "Nocne bieganie", "Przez najbliższe 5 godzin każdy metr mnożymy dwukrotnie w grach konkursowych. Graj nie zasypiaj !"));
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDistanceMinigames,         new DateTime(2016, 11, 16, 11,  0, 0), new DateTime(2016, 11, 16, 19,  0, 0), "Coraz bliżej celu!", "Szalony bieg. Przez 8 godzin wartość dystansu w grach konkursowych mnożona jest dwukrotnie. "));
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDiamonds,                  new DateTime(2016, 11, 29, 10,  0, 0), new DateTime(2016, 11, 29, 16,  0, 0), "Działaj, nie czaruj!", "Przez następne 6 godzin każdy znaleziony diament mnożymy x2. Graj! "));
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.FreeMinigameEntry,               new DateTime(2016, 12, 16, 12,  0, 0), new DateTime(2016, 12, 17,  0,  0, 0), "Pokaż co potrafisz!", "Przez następne 12 godzin wjazd do gier konkursowych jest za free. Graj! "));
// DoubleDistanceAnywhere appears only in this entry, which is also the last of the first block.
// 10:00 to 14:00 gives the four hours the body quotes.
SpecialEvents.AddEvent(new SpecialEvent(SpecialEvents.EventType.DoubleDistanceAnywhere,          new DateTime(2016, 12, 27, 10,  0, 0), new DateTime(2016, 12, 27, 14,  0, 0), "Czas coś zmienić", "Przez najbliższe 4 godziny dystans w grach  mnożony jest razy 2. "));

// From here on every entry has type NONE and an identical start and end, so each one marks a
// single instant rather than a span. In list order they come after the whole gameplay block, even
// though their times fall between its entries.
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016,  4, 22, 14,  0, 0), new DateTime(2016,  4, 22, 14,  0, 0), "Kapsel Run 2 Challenge", "już w najbliższy piątek znów będzie piątek") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016,  5,  4,  8,  0, 0), new DateTime(2016,  5,  4,  8,  0, 0), "Kapsel Run 2 Challenge", "Już ja Cię zmotywuję!") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016,  5, 17, 18,  0, 0), new DateTime(2016,  5, 17, 18,  0, 0), "Kapsel Run 2 Challenge", "Miasto jest nasze!") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016,  6,  8, 17,  0, 0), new DateTime(2016,  6,  8, 17,  0, 0), "Kapsel Run 2 Challenge", "Twardy zawodnik!") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016,  6, 20, 14,  0, 0), new DateTime(2016,  6, 20, 14,  0, 0), "Kapsel Run 2 Challenge", "Chodź na plażę!") );
// Unlike the other NONE entries, this one has its own title instead of the shared challenge title.
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016,  6, 29,  9,  0, 0), new DateTime(2016,  6, 29,  9,  0, 0), "Czekam na Ciebie!", "Wpadaj do mojej strefy na Openera!") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016,  7, 10, 19,  0, 0), new DateTime(2016,  7, 10, 19,  0, 0), "Kapsel Run 2 Challenge", "Polska Mistrzem Polski!") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016,  7, 27, 11,  0, 0), new DateTime(2016,  7, 27, 11,  0, 0), "Kapsel Run 2 Challenge", "Gramy! Nie śpimy!") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016,  8, 18, 12,  0, 0), new DateTime(2016,  8, 18, 12,  0, 0), "Kapsel Run 2 Challenge", "Teraz, no bo kiedy?") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016,  8, 24, 10,  0, 0), new DateTime(2016,  8, 24, 10,  0, 0), "Kapsel Run 2 Challenge", "Spędź ten dzień ze mną!") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016,  9,  5, 12,  0, 0), new DateTime(2016,  9,  5, 12,  0, 0), "Kapsel Run 2 Challenge", "jeszcze tylko 118 dni do wakacji") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016,  9, 30, 10,  0, 0), new DateTime(2016,  9, 30, 10,  0, 0), "Kapsel Run 2 Challenge", "Mam na Ciebie oko!") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016, 10,  7, 14,  0, 0), new DateTime(2016, 10,  7, 14,  0, 0), "Kapsel Run 2 Challenge", "Uśmiech proszę!") );
// This body matches the title of a DoubleDiamonds entry in the first block, so the text alone does
// not tell the two kinds apart. Only the type does.
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016, 10, 18, 14,  0, 0), new DateTime(2016, 10, 18, 14,  0, 0), "Kapsel Run 2 Challenge", "Działaj, nie czaruj!") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016, 10, 26, 10,  0, 0), new DateTime(2016, 10, 26, 10,  0, 0), "Kapsel Run 2 Challenge", "Ty, ja i Talvivex. Gramy?") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016, 11, 11, 12,  0, 0), new DateTime(2016, 11, 11, 12,  0, 0), "Kapsel Run 2 Challenge", "Walcz!") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016, 11, 21, 11,  0, 0), new DateTime(2016, 11, 21, 11,  0, 0), "Kapsel Run 2 Challenge", "Zadzwoń do przyjaciela!") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016, 12,  6, 10,  0, 0), new DateTime(2016, 12,  6, 10,  0, 0), "Kapsel Run 2 Challenge", "Hoł hoł hoł!") );
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016, 12, 24, 16,  0, 0), new DateTime(2016, 12, 24, 16,  0, 0), "Kapsel Run 2 Challenge", "Last Kristmas!") );
// Final entry. Like every NONE entry, it passes start and end as two separate but equal DateTime
// values.
SpecialEvents.AddEvent( new SpecialEvent(SpecialEvents.EventType.NONE, new DateTime(2016, 12, 31, 22,  0, 0), new DateTime(2016, 12, 31, 22,  0, 0), "Kapsel Run 2 Challenge", "Daj się ponieść w Nowym Roku!") );
	}
}
