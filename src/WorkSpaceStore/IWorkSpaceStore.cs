/*
 * Workspace storage with load and save, a settable Change callback and access to the database.
 */
using System;
using Scales.DataBase;
using Scales.Models;

namespace Scales.WorkSpaceStore
{
	public interface IWorkSpaceStore
	{
		WorkSpaceModel GetWorkSpace();

		void SaveWorkSpace(WorkSpaceModel workSpace);

		Action Change { get; set; }

		IDataBase DB();
	}
}
