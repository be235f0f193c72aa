// Stand-in for NGUI's BetterList (outside code): a list read through size and an indexer.
using System.Collections.Generic;

public class BetterList<T>
{
	private readonly List<T> m_lItems = new List<T>();

	public int size
	{
		get { return m_lItems.Count; }
	}

	public T this[int i]
	{
		get { return m_lItems[i]; }
	}

	public void Add(T item)
	{
		m_lItems.Add(item);
	}

	public bool Remove(T item)
	{
		return m_lItems.Remove(item);
	}
}
