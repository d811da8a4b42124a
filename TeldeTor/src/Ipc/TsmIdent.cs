namespace TeldeTor.Ipc
{
	/// <summary> Transaction slot (Index) and its use counter (Id); every IPC struct starts with it. </summary>
	struct TsmIdent
	{
		public uint Index;
		public uint Id;

		public override string ToString()
		{
			return string.Format("({0}, {1})", Index, Id);
		}
	}
}
