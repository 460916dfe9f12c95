using System;

public class HighScoreElement {
    public int score;
    public string name;
    public int year;
    public int month;
    public int day;
    public string stageName;
    public string levelName;

    /// <summary>
    /// A line that does not split into exactly seven fields gives -1 for the numbers and null for
    /// the strings. A non-numeric number field makes int.Parse throw.
    /// </summary>
    public HighScoreElement(string line){
        string[] tokens = line.Split (new char[]{ '\u0002' });
        if (tokens.Length != 7) {
            score = -1;
            name = null;
            year = -1;
            month = -1;
            day = -1;
            stageName = null;
            levelName = null;
            return;
        }
        score = int.Parse (tokens[0]);
        name = String.Copy (tokens[1]);
        year = int.Parse (tokens[2]);
        month = int.Parse (tokens[3]);
        day = int.Parse (tokens[4]);
        stageName = String.Copy (tokens[5]);
        levelName = String.Copy (tokens[6]);
    }

    /// <summary>
    /// A year of 2017 is stored as 17. stageName stays null for music types other than the two
    /// listed. With NORMAL, LENGTH_2 and level 3, levelName becomes "n-2-3"; an unmatched mode or
    /// length concatenates as empty, for example "-2-3".
    /// </summary>
    public HighScoreElement(DefaultHighScoreCSV highScoreCsv){
        //ver1の仕様に合わせて、西暦の下２桁で登録する
        score = highScoreCsv.score;
        name = String.Copy (highScoreCsv.name);
        year = highScoreCsv.year;
        year -= 2000;
        month = highScoreCsv.month;
        day = highScoreCsv.day;

        // stageの決め打ち。
        if (highScoreCsv.music == DefaultHighScoreCSV.MusicType.RU_READY) {
            stageName = "forest in aomori";
        } else if (highScoreCsv.music == DefaultHighScoreCSV.MusicType.SPEED_FIGHTER) {
            stageName = "city in tokyo";
        }
        //levelの調整をしてります・・・。
        string modeString = null;
        if (highScoreCsv.mode == DefaultHighScoreCSV.ModeType.EASY) {
            modeString = "e";
        } else if (highScoreCsv.mode == DefaultHighScoreCSV.ModeType.NORMAL) {
            modeString = "n";	
        } else if (highScoreCsv.mode == DefaultHighScoreCSV.ModeType.HARD) {
            modeString = "h";	
        }
        string lengthString = null;
        if (highScoreCsv.length == DefaultHighScoreCSV.LengthType.LENGTH_1) {
            lengthString = "1";
        } else if (highScoreCsv.length == DefaultHighScoreCSV.LengthType.LENGTH_2) {
            lengthString = "2"; 
        } else if (highScoreCsv.length == DefaultHighScoreCSV.LengthType.LENGTH_3) {
            lengthString = "3"; 
        } else if (highScoreCsv.length == DefaultHighScoreCSV.LengthType.LENGTH_ALL) {
            lengthString = "all"; 
        }
        string levelString = highScoreCsv.level.ToString ();
        levelName = modeString + "-" + lengthString + "-" + levelString;
    }

    /// <summary>
    /// A _year of "2018" is stored as 18; the month and day are parsed as given.
    /// </summary>
    public HighScoreElement(int _score , string _name, string _year 
                               , string _month , string _day 
                               , string _stageName , string _levelName ){
        score = _score;
        name = String.Copy (_name);
        year = int.Parse(_year);
        year -= 2000;
        month = int.Parse(_month);
        day = int.Parse(_day);
        stageName = String.Copy (_stageName);
        levelName = String.Copy (_levelName);
    }

    public string createSaveString(){
        string splitString = new string (new char[]{ '\u0002' });
        return score.ToString () + splitString 
            + name + splitString 
            + year.ToString () + splitString 
            + month.ToString () + splitString 
            + day.ToString () + splitString 
            + stageName + splitString 
            + levelName;
    }
}
