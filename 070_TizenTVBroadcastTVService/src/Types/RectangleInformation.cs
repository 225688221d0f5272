/*
 * Holds a rectangle as four ints and supplies its own wire form through ISpecialMarshal. Serialize
 * stores the given serializer and then writes a header, four reserved length slots, the values x,
 * y, width and height, and finally the real length over the slot. Deserialize stores the
 * deserializer and passes this instance to DeserializeRunnerTypes. The stored serializer and
 * deserializer fields are set only by these interface calls, so SerializeRunner and
 * DeserializeRunner depend on those calls running first.
 */
using Tizen.TV.Broadcast.TVService.Core;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// Class information of a rectangle
    /// </summary>
    public class RectangleInformation : ISpecialMarshal

    {
        private Serializer serializer;
        private Deserializer deserializer;

        /// <summary>
        /// Tag numbers follow the enum order X=0, Y=1, Height=2, Width=3. SerializeRunner writes
        /// its values in a different order: x, y, width, height.
        /// </summary>
        [Tag(Tag.X)]
        private int _x;
        [Tag(Tag.Y)]
        private int _y;
        [Tag(Tag.Height)]
        private int _height;
        [Tag(Tag.Width)]
        private int _width;

        public int X { get { return _x; } set { _x = value; } }
        public int Y { get { return _y; } set { _y = value; } }
        public int Width { get { return _width; } set { _width = value; } }
        public int Height { get { return _height; } set { _height = value; } }

        public RectangleInformation()
        {
            _x = 0;
            _y = 0;
            _width = 0;
            _height = 0;
        }

        public RectangleInformation(int dataX, int dataY, int dataWidth, int dataHeight)
        {
            _x = dataX;
            _y = dataY;
            _width = dataWidth;
            _height = dataHeight;
        }

        /// <summary>
        /// Copies rect's values into this instance. A null rect leaves the current values
        /// unchanged.
        /// </summary>
        public void CopyToRect(RectangleInformation rect)
        {
            if (rect != null)
            {
                _x = rect.X;
                _y = rect.Y;
                _width = rect.Width;
                _height = rect.Height;
            }
        }

        /// <summary>
        /// Overwrites all four values of this instance with the given numbers.
        /// </summary>
        public void CopyToValue(int cx, int cy, int cwidth, int cheight)
        {
            _x = cx;
            _y = cy;
            _width = cwidth;
            _height = cheight;
        }

        public void Initialization()
        {
            _x = 0;
            _y = 0;
            _width = 0;
            _height = 0;
        }

        internal void SerializeRunner(TagAttribute objTagData, object obj)
        {
            //write Header.
            Logger.Debug($"Start SerializeRunner obj={obj}");
            serializer.WriteHeader(global::Tizen.TV.Broadcast.TVService.Core.Formatter.TreeNodeType.LeafVariable, objTagData);
            // tmpPos marks the point right after the header, where the reserved length slots begin
            // and where the final length is written.
            long tmpPos = serializer.GetStreamPosition();
            //write Dummy.
            serializer.WriteDummyLength();
            serializer.WriteDummyLength();
            serializer.WriteDummyLength();
            serializer.WriteDummyLength();
            serializer.WriteStructedObject(_x);
            serializer.WriteStructedObject(_y);
            serializer.WriteStructedObject(_width);
            serializer.WriteStructedObject(_height);
            //write Length.
            serializer.Writelenth(tmpPos, (int)(serializer.GetStreamLength() - tmpPos) - 4);
            Logger.Debug("Finished SerializeRunner");
        }

        void ISpecialMarshal.Serialize(Serializer serializer, TagAttribute attr)
        {
            Logger.Debug("Start Serialize");
            this.serializer = serializer;
            SerializeRunner(attr, this);
            Logger.Debug("Finished Serialize");
        }

        internal void DeserializeRunner(object obj)
        {
            Logger.Debug("just call DeserializeRunnerTypes");
            // Reading is not written out field by field here. It is passed entirely to the
            // deserializer's generic handling, given this instance.
            deserializer.DeserializeRunnerTypes(obj);
        }

        void ISpecialMarshal.Deserialize(Deserializer deserializer)
        {
            this.deserializer = deserializer;
            DeserializeRunner(this);
        }

        public enum Tag
        {
            X, Y, Height, Width
        }
    }
}
