using System;
using System.Collections.Generic;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The training videos of the user's store country: the goals with their difficulties, the items and the trainer.
	/// </summary>
	public class VideoCollection
	{
		public List<TrainingGoal> TrainingGoals;

		public List<TrainingItemVO> Items;

		public Trainer Trainer;
	}

	public class TrainingGoal
	{
		public string Title;

		public List<string> AvailableTrainingDifficulties;
	}

	public class Trainer
	{
		public string ImageURL;
	}

	public class ExerciseVO
	{
		public string id;

		public UIImage icon;

		public string description;
	}

	public class RowSelectedEventArgs : EventArgs
	{
		public RowSelectedEventArgs (nint stage)
		{
			Stage = (int)stage;
		}

		public int Stage { get; }
	}
}
