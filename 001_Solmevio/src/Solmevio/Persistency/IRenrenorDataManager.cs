namespace Solmevio.Persistency
{
	/// <summary>
	/// Stores models: a model saves, inserts and deletes itself through it.
	/// </summary>
	public interface IRenrenorDataManager
	{
		bool Save(IRenrenorModel pModel);

		long Insert(IRenrenorModel pModel);

		bool Delete(IRenrenorModel pModel);
	}
}
