/*
 * Holds one achievement's ID, completed and hidden flags and percentage, set through its
 * constructors; only Completed can be changed afterwards from outside the class, and ToString
 * joins all four values for logging.
 */
using UnityEngine;

public class GooglePlayAchievement
{
    private string id;
    private bool completed = false;
    private bool hidden = false;
    /// <summary>
    /// A float literal widened to double; the three-argument constructor leaves it at zero.
    /// </summary>
    private double percentCompleted = 0.0f;

    /// <summary>
    /// Leaves id null and all flags false.
    /// </summary>
    public GooglePlayAchievement(){

	}

	public GooglePlayAchievement(string id, bool completed, bool hidden){
		this.id = id;
		this.completed = completed;
		this.hidden = hidden;
	}

	public GooglePlayAchievement(string id, bool completed, bool hidden, double percentCompleted){
		this.id = id;
		this.completed = completed;
		this.hidden = hidden;
		this.percentCompleted = percentCompleted;
	}

    public bool Completed
    {
        get
        {
            return completed;
        }

        set
        {
            completed = value;
        }
    }

    public bool Hidden
    {
        get
        {
            return hidden;
        }
    }

    public string Id
    {
        get
        {
            return id;
        }

        private set
        {
            id = value;
        }
    }

    public double PercentCompleted
    {
        get
        {
            return percentCompleted;
        }

        private set
        {
            percentCompleted = value;
        }
    }

    public override string ToString()
    {
        return "Achievement ID: " + id + " Completed: " + completed + " Hidden: " + hidden + " Percentage Complete: " + percentCompleted;
    }
}
