/// <summary>
/// WeatherTab row: particle effect, tinted overlay colour, and mist sprite with its colour (shown when MistA is not 0).
/// </summary>
public class WeatherData
{
	public string EffectName;
	public byte TextureR;
	public byte TextureG;
	public byte TextureB;
	public byte TextureA;
	public string MistSpName;
	public byte MistR;
	public byte MistG;
	public byte MistB;
	public byte MistA;
}
