/*
 * Inspector-edited ScriptableObject describing one level segment: four lane speeds and a grid of
 * item types, four lanes wide and segmentHeight cells tall. Odin buttons let the designer pick a
 * brush type, paint cells by clicking the grid drawn by DrawColoredEnumElement, and grow or shrink
 * the grid at its top or bottom while keeping existing cells. The brush, the cached LevelData and
 * the blank texture are static, so every SegmentData asset open in the editor shares them. The
 * non-serialized fields hold runtime-only values that are not saved with the asset.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

namespace NordeTix
{
    [CreateAssetMenu(fileName = "SegmentData", menuName = "NordeTix/SegmentData")]
    public class SegmentData : SerializedScriptableObject
    {
        /// <summary>
        /// Fixed at four entries, one per lane, matching the first dimension of data.
        /// </summary>
        [PropertyOrder(0)]
        [ListDrawerSettings(IsReadOnly = true)]
        [SerializeField]
        public float[] laneSpeeds = new float[4];
    
        /// <summary>
        /// This should equal data's second dimension. The add and remove buttons keep the two in
        /// step, but an edit made here only takes effect through RESIZE.
        /// </summary>
        [PropertyOrder(1)]
        [VerticalGroup("VG1", PaddingTop = 10f, PaddingBottom = 10f)]
        [SerializeField]
        public int segmentHeight = 10;
        
        [PropertyOrder(2)]
        [VerticalGroup("VG1")]
        [GUIColor(0.8f, 0.2f, 0.2f, 1)]
        [Button("RESIZE", ButtonSizes.Medium)]
        private void Resize()
        {
            // Rebuilds the grid at the current segmentHeight and fills every cell with Dummy,
            // discarding all painted content.
            data = new ConveyorBeltItemType[4, segmentHeight];
            
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < segmentHeight; j++)
                {
                    data[i, j] = ConveyorBeltItemType.Dummy;
                }
            }
        }
        
        [PropertyOrder(3)]
        [TabGroup("Toys")]
        [Button]
        public void Basic()
        {
            // Each brush button only sets the shared brush; the next click on a grid cell paints
            // this type.
            activeConveyorBeltItemType = ConveyorBeltItemType.BasicToy;
        }
        
        [PropertyOrder(3)]
        [TabGroup("Toys")]
        [Button]
        public void Heavy()
        {
            activeConveyorBeltItemType = ConveyorBeltItemType.HeavyToy;
        }
        
        [PropertyOrder(3)]
        [TabGroup("Toys")]
        [Button]
        public void Hiding()
        {
            activeConveyorBeltItemType = ConveyorBeltItemType.HidingToy;
        }
        
        [PropertyOrder(3)]
        [TabGroup("Toys")]
        [Button]
        public void Changer()
        {
            activeConveyorBeltItemType = ConveyorBeltItemType.LaneChangerToy;
        }
        
        [PropertyOrder(3)]
        [TabGroup("Toys")]
        [Button]
        public void Shooting()
        {
            activeConveyorBeltItemType = ConveyorBeltItemType.ShootingToy;
        }
        
        [PropertyOrder(3)]
        [TabGroup("Toys")]
        [Button]
        public void Splitter()
        {
            activeConveyorBeltItemType = ConveyorBeltItemType.SplitterBigToy;
        }
        
        [PropertyOrder(3)]
        [TabGroup("PowerUps")]
        [Button]
        public void Bomb()
        {
            activeConveyorBeltItemType = ConveyorBeltItemType.RainbowBomb;
        }
        
        [PropertyOrder(3)]
        [TabGroup("PowerUps")]
        [Button]
        public void Rainbow()
        {
            activeConveyorBeltItemType = ConveyorBeltItemType.RainbowWeapon;
        }

        [PropertyOrder(4)]
        [ButtonGroup("top")]
        [Button("+", ButtonSizes.Medium)]
        [GUIColor(0.2f, 0.8f, 0.2f, 1)]
        private void AddTop()
        {
            // Snapshot of the grid before resizing. Array.Copy copies a multidimensional array in
            // row-major order, so this relies on data already being 4 by segmentHeight; otherwise
            // the copy fails or misplaces cells.
            ConveyorBeltItemType[,] old = new ConveyorBeltItemType[4, segmentHeight];
            Array.Copy(data, old, data.Length);
            
            segmentHeight++;

            data = new ConveyorBeltItemType[4, segmentHeight];

            for (int i = 0; i < data.GetLength(0); i++)
            {
                // Each lane shifts one cell toward higher indices and index 0 gets Dummy, so a
                // lane [A, B, C] becomes [Dummy, A, B, C].
                for (int j = 1; j < data.GetLength(1); j++)
                {
                    data[i, j] = old[i, j - 1];
                }

                data[i, 0] = ConveyorBeltItemType.Dummy;
            }
        }
        
        [PropertyOrder(4)]
        [ButtonGroup("top")]
        [Button("-", ButtonSizes.Medium)]
        [GUIColor(0.8f, 0.2f, 0.2f, 1)]
        private void RemoveTop()
        {
            ConveyorBeltItemType[,] old = new ConveyorBeltItemType[4, segmentHeight];
            Array.Copy(data, old, data.Length);
            
            segmentHeight--;

            data = new ConveyorBeltItemType[4, segmentHeight];

            for (int i = 0; i < data.GetLength(0); i++)
            {
                for (int j = 0; j < data.GetLength(1); j++)
                {
                    // Reading old at j + 1 drops index 0, so a lane [A, B, C] becomes [B, C].
                    data[i, j] = old[i, j + 1];
                }
            }
        }

        [PropertyOrder(6)]
        [ButtonGroup("bottom")]
        [Button("+", ButtonSizes.Medium)]
        [GUIColor(0.2f, 0.8f, 0.2f, 1)]
        private void AddBottom()
        {
            ConveyorBeltItemType[,] old = new ConveyorBeltItemType[4, segmentHeight];
            Array.Copy(data, old, data.Length);
            
            segmentHeight++;

            data = new ConveyorBeltItemType[4, segmentHeight];

            for (int i = 0; i < data.GetLength(0); i++)
            {
                // Cells keep their indices and a Dummy is appended at the new last index, so [A,
                // B, C] becomes [A, B, C, Dummy].
                for (int j = 0; j < data.GetLength(1) - 1; j++)
                {
                    data[i, j] = old[i, j];
                }
                
                data[i, data.GetLength(1) - 1] = ConveyorBeltItemType.Dummy;
            }
        }
        
        [PropertyOrder(6)]
        [ButtonGroup("bottom")]
        [Button("-", ButtonSizes.Medium)]
        [GUIColor(0.8f, 0.2f, 0.2f, 1)]
        private void RemoveBottom()
        {
            ConveyorBeltItemType[,] old = new ConveyorBeltItemType[4, segmentHeight];
            Array.Copy(data, old, data.Length);
            
            segmentHeight--;

            data = new ConveyorBeltItemType[4, segmentHeight];

            for (int i = 0; i < data.GetLength(0); i++)
            {
                for (int j = 0; j < data.GetLength(1); j++)
                {
                    // Cells keep their indices and the last one is dropped, so [A, B, C] becomes
                    // [A, B].
                    data[i, j] = old[i, j];
                }
            }
        }
        
        /// <summary>
        /// Indexed as [lane, row]. The default 4 by 10 matches the default segmentHeight, and cells
        /// are drawn and edited through DrawColoredEnumElement.
        /// </summary>
        [PropertyOrder(5)]
        [TableMatrix(DrawElementMethod = "DrawColoredEnumElement", ResizableColumns = false, RowHeight = 4, SquareCells = true, HideColumnIndices = true, HideRowIndices = true)]
        public ConveyorBeltItemType[,] data = new ConveyorBeltItemType[4, 10];
        
        /// <summary>
        /// These are not serialized, so values set on them are lost when the asset is reloaded and
        /// must be assigned at runtime.
        /// </summary>
        [NonSerialized]
        public bool isTutorial;

        [NonSerialized]
        public int tutorialId;
        
        [NonSerialized]
        public float[] overridenLaneSpeeds;

        /// <summary>
        /// Static brush shared by all SegmentData assets, defaulting to BasicToy.
        /// </summary>
        private static ConveyorBeltItemType activeConveyorBeltItemType = ConveyorBeltItemType.BasicToy;

        private static LevelData levelData;
        
        private static Texture2D emptyTex;

        /// <summary>
        /// Cell drawer of the grid: a click on the cell paints it with the selected brush, and the
        /// cell shows its type's texture from the LevelData map, a blank one when there is none.
        /// </summary>
        private static ConveyorBeltItemType DrawColoredEnumElement(Rect rect, ConveyorBeltItemType value)
        {
            // Paints on mouse down inside the cell. Setting GUI.changed marks the inspector as
            // modified, and Use stops the click from reaching other controls.
            if (Event.current.type == EventType.MouseDown && rect.Contains(Event.current.mousePosition))
            {
                value = activeConveyorBeltItemType;
                GUI.changed = true;
                Event.current.Use();
            }

            if (levelData == null)
            {
                // Loaded lazily from Resources and cached; if the load fails, it is retried on the
                // next draw.
                levelData = Resources.Load<LevelData>("LevelData");
            }

            if (emptyTex == null)
            {
                emptyTex = new Texture2D(1, 1);
            }

            Texture texture;
            if (levelData == null || !levelData.ToyTypeToTextureMap.TryGetValue(value, out texture))
            {
                texture = emptyTex;
            }

            GUI.DrawTexture(rect, texture);
            return value;
        }
    }
}
