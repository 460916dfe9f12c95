/*
 * Holds one preset high-score record and fills it from a comma-separated line whose fields are, in
 * order, music, mode, length, level, score, name and date.
 */
using UnityEngine;

public class DefaultHighScoreCSV {

	public enum MusicType{
		RU_READY,
		SPEED_FIGHTER,
	}

	public enum ModeType{
		EASY,
		NORMAL,
		HARD,
	}

	public enum LengthType{
		LENGTH_1,
		LENGTH_2,
		LENGTH_3,
		LENGTH_ALL,
	}

	public MusicType music;
	public ModeType mode;
	public LengthType length;
	public int level;
	public int score;
	public string name;
	public int year;
	public int month;
	public int day;

	public DefaultHighScoreCSV(){}

	public void parseLine(string line){
		// Fields are matched by substring. A field that contains none of the keywords leaves that
		// enum at its previous value. A line with fewer than seven fields throws when it is
		// indexed.
		string[] splitArray = (line.Split(","[0]));
		if (splitArray [0].IndexOf ("r_u_ready") >= 0) {
			music = MusicType.RU_READY;
		} else if (splitArray [0].IndexOf ("speed_fighter") >= 0) {
			music = MusicType.SPEED_FIGHTER;
		}

		if (splitArray [1].IndexOf ("easy") >= 0) {
			mode = ModeType.EASY;
		} else if (splitArray [1].IndexOf ("normal") >= 0) {
			mode = ModeType.NORMAL;
		} else if (splitArray [1].IndexOf ("hard") >= 0) {
			mode = ModeType.HARD;
		}

		// The checks run in order and the first match wins, so a field that contains both a digit
		// and "all" takes the digit's length.
		if (splitArray [2].IndexOf ("1") >= 0) {
			length = LengthType.LENGTH_1;
		} else if (splitArray [2].IndexOf ("2") >= 0) {
			length = LengthType.LENGTH_2;
		} else if (splitArray [2].IndexOf ("3") >= 0) {
			length = LengthType.LENGTH_3;
		} else if (splitArray [2].IndexOf ("all") >= 0) {
			length = LengthType.LENGTH_ALL;
		}

		level = int.Parse (splitArray [3]);
		score = int.Parse (splitArray [4]);
		name = string.Copy (splitArray [5]);
		// The date splits on slashes. The first part is the month, the second the day and the
		// third the year.
		string[] dateSplit = splitArray [6].Split ("/"[0]);
		month = int.Parse (dateSplit [0]);
		day = int.Parse (dateSplit [1]);
		year = int.Parse (dateSplit [2]);
	}

}
