// Stand-in for UnitySteer's Helpers.SteeringEvent<T>: what a steering behaviour reports, with a value of type T.
namespace UnitySteer.Helpers
{
	public class SteeringEvent<T>
	{
		public SteeringEvent(Steering sender, string action, T parameter)
		{
			Sender = sender;
			Action = action;
			Parameter = parameter;
		}

		public Steering Sender { get; private set; }
		public string Action { get; private set; }
		public T Parameter { get; private set; }
	}
}
