namespace Tizen.TV.Service.Flux.SAF
{
	///<summary>
	/// SAFEventHandler
	///</summary>
	public delegate void SAFEventHandler<TEventArgs>(object sender, TEventArgs e);
}
