namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// Title, Text and Icon can be set from outside but only read inside this class, because their
	/// getters are private.
	/// </summary>
	public class StoryVO
	{
		public string Title{
			private get;
			set;
		}

		public string Text{
			private get;
			set;
		}

		public string Icon{
			private get;
			set;
		}
	}
}
