// Stand-in for the platform's data control consumer (Tizen.Applications.DataControl): an app
// reads another app's key-value map (its provider id and data id). A map get answers on a worker
// thread with the values of the setting datacontrol.<provider>.<data id>.<key>=<v1>,<v2>,...
// (Result false when the setting is absent); listening for changes succeeds and no change comes.
// Called members only.
using System;
using System.Threading.Tasks;
using StubHost;

namespace Tizen.Applications.DataControl
{
    public enum ChangeType
    {
        Update,
        Insert,
        Delete,
        MapSet,
        MapAdd,
        MapRemove,
    }

    public class MapGetResult
    {
        public MapGetResult(string[] valueList, bool result)
        {
            ValueList = valueList;
            Result = result;
        }

        public string[] ValueList { get; }

        public bool Result { get; }
    }

    public class SelectResult
    {
    }

    public class InsertResult
    {
    }

    public class UpdateResult
    {
    }

    public class DeleteResult
    {
    }

    public abstract class Consumer : IDisposable
    {
        readonly string providerId;
        readonly string dataId;

        protected Consumer(string providerId, string dataId)
        {
            this.providerId = providerId;
            this.dataId = dataId;
        }

        public void DataChangeListen()
        {
        }

        public void MapGet(string key, int pageNumber = 1, int countPerPage = 20)
        {
            string value = Host.Setting("datacontrol." + providerId + "." + dataId + "." + key);
            var result = new MapGetResult(value?.Split(',') ?? Array.Empty<string>(), value != null);
            Task.Run(() => OnMapGetResult(result));
        }

        protected abstract void OnDataChange(ChangeType type, Bundle data);

        protected abstract void OnMapGetResult(MapGetResult result);

        protected abstract void OnSelectResult(SelectResult result);

        protected abstract void OnInsertResult(InsertResult result);

        protected abstract void OnUpdateResult(UpdateResult result);

        protected abstract void OnDeleteResult(DeleteResult result);

        public void Dispose()
        {
        }
    }
}
