/*
 * Keeps a named 2D string table and flattens it row by row into a 1D array plus row and column
 * counts, which Unity's serializer can store, then rebuilds the grid after loading.
 */
using UnityEngine;

[System.Serializable]
public class DataSheet : ISerializationCallbackReceiver
{
	[SerializeField]
	[HideInInspector]
	protected string	name;

	[SerializeField]
	private string[]	_dataSerialized;
	[SerializeField]
	private int			_serializedRowCount;
	[SerializeField]
	private int			_serializedColCount;
	public string[,]	data;

	public string hans;
	public string[]	signe;
	// Public interface

	public DataSheet(string sheetName) {
		name = sheetName;
	}

	public string Name {
		get { return name; }
	}

	public string[,] Data {
		get { return data; }
	}

	public virtual bool SetData(string[,] dataToSet) {
		data = dataToSet;
		return true;
	}

	public void OnBeforeSerialize() {
		// A null table is saved as 0x0, so after loading it returns as an empty array, not null.
		if (data == null) {
			_serializedRowCount = 0;
			_serializedColCount = 0;
			_dataSerialized = new string[0];
			return;
		}
		_serializedRowCount = data.GetLength(0);
		_serializedColCount = data.GetLength(1);
		_dataSerialized = new string[_serializedRowCount * _serializedColCount];
		for (int row = 0; row < _serializedRowCount; ++row) {
			for (int col = 0; col < _serializedColCount; ++col) {
				// Row-major index: with 3 columns, cell [1,2] lands at 1*3+2 = 5.
				_dataSerialized[row * _serializedColCount + col] = data[row, col];
			}
		}
	}

	public virtual void OnAfterDeserialize() {
		data = new string[_serializedRowCount, _serializedColCount];
		for (int row = 0; row < _serializedRowCount; ++row) {
			for (int col = 0; col < _serializedColCount; ++col) {
				// This must use the same row-major formula as OnBeforeSerialize.
				data[row, col] = _dataSerialized[row * _serializedColCount + col];
			}
		}
	}
}
