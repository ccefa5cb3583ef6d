/*
 * Plain data holders for social-platform results: friends, achievements, and leaderboards whose
 * scores point back to both their leaderboard and the scoring friend. The constructors copy their
 * arguments into properties, and Achievement also sets non-incremental defaults.
 */
using UnityEngine;
using System.Collections.Generic;

// Friend class
public class SocialFriend {
    public SocialFriend() {
    }
    /// <summary>
    /// url is not a constructor argument, so it stays null until assigned.
    /// </summary>
    public SocialFriend(string name, string id, Texture2D photo)
    {
        this.name = name;
        this.id = id;
        this.photo = photo;
    }

    public string name { get; set; }
    public string id { get; set; }
    public Texture2D photo { get; set; }
    public string url { get; set; }
}

// Achievement class
public class Achievement {
    /// <summary>
    /// A new achievement is non-incremental, with zero of one step done; callers tracking
    /// incremental progress must set isIncremental, completedSteps and maxSteps afterwards.
    /// </summary>
    public Achievement(string title, string description, string id, float progress){
        this.title = title;
        this.description = description;
        this.id = id;
        this.progress = progress;
        this.isIncremental = false;
        this.completedSteps = 0;
        this.maxSteps = 1;
    }
    public string title { get; set; }
    public string description { get; set; }
    public string id { get; set; }
    public float progress { get; set; }

    public bool isIncremental { get; set; }
    public int completedSteps { get; set; }
    public int maxSteps { get; set; }
}

// Leaderboard Classes
public class Score {
    public Score() {

    }
    /// <summary>
    /// The leaderboard passed here is only referenced; this score is not added to its scores list.
    /// </summary>
    public Score(Leaderboard leaderBoard, SocialFriend friend, long score, long rank) {
        this.leaderBoard = leaderBoard;
        this.friend = friend;
        this.score = score;
        this.rank = rank;
    }
    public Leaderboard leaderBoard { get; set; }
    public SocialFriend friend { get; set; }
    public long score { get; set; }
    public long rank { get; set; }
}

public class Leaderboard
{
    /// <summary>
    /// scores is stored as given, so the caller's list is shared rather than copied, and it may be
    /// null.
    /// </summary>
    public Leaderboard(string id, string title, List<Score> scores) {
        this.id = id;
        this.title = title;
        this.scores = scores;
    }

    public string id { get; set; }
    public string title { get; set; }
    public List<Score> scores { get; set; }
}
