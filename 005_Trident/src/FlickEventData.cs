/// <summary>
/// Read-only result of one flick, built by FlickReceiver: direction, squared screen-normalized
/// distance, drag duration in seconds, and angle in degrees.
/// </summary>
public class FlickEventData
{
	public FlickEventData(FlickReceiver.eDirection _direction, float _distance, double _totalSeconds, float _degree)
	{
		Direction = _direction;
		Distance = _distance;
		TotalSeconds = _totalSeconds;
		Degree = _degree;
	}
	public FlickReceiver.eDirection Direction { get; private set; }
	public float Distance { get; private set; }
	public double TotalSeconds { get; private set; }
	public float Degree { get; private set; }
}
