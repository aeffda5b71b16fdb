/*
 * Drives a grid of "OBJ_" child objects grouped into four rows, recolouring their in and out parts
 * and restarting their motions as choreography entries change over music time. Start scans the
 * children once. "MOT_root" gives the root FlBase and the two anchor objects give an x range.
 * Every other "OBJ_" child lands in a row by the letter after the prefix, is sorted, and gets a
 * position rate within that range plus its colour parts and motion. Each Update feeds the music
 * time into the shared CyalumeControllerCommon, and UpdateCyalume applies the current entry once
 * when it differs from the last. PauseMotion then sets the root speed from the song's pause state.
 */
using System;
using System.Collections.Generic;
using MELVEFEN.Main;

namespace Stage.Cyalume
{
    public class CyalumeController2D : MelvefenPlayer
    {
        /// <summary>
        /// One record per row member. positionRate is 0 at the min anchor and 1 at the max anchor
        /// and is not clamped. The three part fields stay null when the matching child is absent,
        /// which the colour and motion loops treat as "skip".
        /// </summary>
        public struct CyalumeObjectInfo
        {
            public float positionRate;
            public FlBase flBase;
            public FlBase flInParts;
            public FlBase flOutParts;
            public FlMotion flMotion;
        };

        /// <summary>
        /// Holds the choreography data and the choreography time; Start and Update forward to it,
        /// and Update writes the music time into it.
        /// </summary>
        private CyalumeControllerCommon _cyalumeControllerCommon = new CyalumeControllerCommon();
        private FlBase _RootFlBase;
        /// <summary>
        /// The last choreography entry applied by UpdateCyalume, compared by reference so that an
        /// entry is applied once rather than every frame.
        /// </summary>
        private ChoreographyCyalume.ChoreographyCyalumeData _nowCyalumeData;
        /// <summary>
        /// World x positions of the two anchor objects. If either anchor is absent its value stays
        /// 0, and equal values make Start leave every row empty.
        /// </summary>
        private float _anchorMinX;
        private float _anchorMaxX;

        public CyalumeControllerCommon cyalumeControllerCommon
        {
            get { return _cyalumeControllerCommon; }
        }
        public ChoreographyCyalume.ChoreographyCyalumeData nowCyalumeData
        {
            get { return _nowCyalumeData; }
        }

        /// <summary>
        /// Four rows, matched to the row letters 'a' to 'd'; ROW_COUNT &gt;&gt; 1, which is 2, is
        /// the left/right colour count used by the line patterns.
        /// </summary>
        private const byte ROW_COUNT = 4;
        private static readonly String CYALUME_OBJECT_HEADER = "OBJ_";
        /// <summary>
        /// Each row is assigned in Start and is null until then; every loop that reads a row's
        /// Length depends on Start having run.
        /// </summary>
        private CyalumeObjectInfo[][] _cyalumeObjectInfo = new CyalumeObjectInfo[ROW_COUNT][];

        /// <summary>
        /// Orders two names only by the characters at index 6 and then index 7 (prefix length 4,
        /// plus 2 and plus 3). For example, '0','9' against '1','0' puts the first name earlier
        /// because '0' &lt; '1', so a zero-padded two-digit field there sorts in numeric order.
        /// Characters 4 and 5 are not compared.
        /// </summary>
        private static Int32 CompareByName( UnityEngine.GameObject a, UnityEngine.GameObject b )
        {
            if( a.name[CYALUME_OBJECT_HEADER.Length + 2] > b.name[CYALUME_OBJECT_HEADER.Length + 2] )
            {
                return 1;
            }
            if( a.name[CYALUME_OBJECT_HEADER.Length + 2] < b.name[CYALUME_OBJECT_HEADER.Length + 2] )
            {
                return -1;
            }
            if( a.name[CYALUME_OBJECT_HEADER.Length + 3] > b.name[CYALUME_OBJECT_HEADER.Length + 3] )
            {
                return 1;
            }
            if( a.name[CYALUME_OBJECT_HEADER.Length + 3] < b.name[CYALUME_OBJECT_HEADER.Length + 3] )
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Applies one colour to both the in part and the out part of every entry that has both;
        /// the other colour methods call it with white as their fallback.
        /// </summary>
        public void SetColorCommonAll( UnityEngine.Color color )
        {
            // Row : A to D
            for( Int32 r = 0; r < ROW_COUNT; r++ )
            {
                // Column.
                for( Int32 c = 0; c < _cyalumeObjectInfo[r].Length; c++ )
                {
                    // Guard.
                    if( _cyalumeObjectInfo[r][c].flInParts == null )
                    {
                        continue;
                    }
                    if( _cyalumeObjectInfo[r][c].flOutParts == null )
                    {
                        continue;
                    }

                    _cyalumeObjectInfo[r][c].flInParts.SetMultiplyColor( color );
                    _cyalumeObjectInfo[r][c].flOutParts.SetMultiplyColor( color );
                }
            }
        }

        /// <summary>
        /// Uses only the first colour entry for every member, whatever value above zero _colorCount
        /// has.
        /// </summary>
        public void SetColorAll( ChoreographyCyalume.ChoreographyCyalumeData Param )
        {
            // Guard.
            if( Param._colorCount == 0 )
            {
                this.SetColorCommonAll( UnityEngine.Color.white );
                return;
            }

            // Row : A to D
            for( Int32 r = 0; r < ROW_COUNT; r++ )
            {
                // Column.
                for( Int32 c = 0; c < _cyalumeObjectInfo[r].Length; c++ )
                {
                    // Guard.
                    if( _cyalumeObjectInfo[r][c].flInParts == null )
                    {
                        continue;
                    }
                    if( _cyalumeObjectInfo[r][c].flOutParts == null )
                    {
                        continue;
                    }

                    _cyalumeObjectInfo[r][c].flInParts.SetMultiplyColor( Param._colorData[0]._inColor );
                    _cyalumeObjectInfo[r][c].flOutParts.SetMultiplyColor( Param._colorData[0]._outColor );
                }
            }
        }

        /// <summary>
        /// Hands out the colours in turn, in row-major order: with 3 colours and 7 colourable
        /// entries the indices are 0,1,2,0,1,2,0. The counter advances only for entries that pass
        /// the guards, so skipped entries do not use up a colour.
        /// </summary>
        public void SetColorRandom( ChoreographyCyalume.ChoreographyCyalumeData Param )
        {
            // Guard.
            if (Param._colorCount == 0)
            {
                this.SetColorCommonAll( UnityEngine.Color.white );
                return;
            }

            // Row : A to D
            Int32 nRandomIndex = 0;
            for( Int32 r = 0; r < ROW_COUNT; r++ )
            {
                // Column.
                for( Int32 c = 0; c < _cyalumeObjectInfo[r].Length; c++ )
                {
                    // Guard.
                    if( _cyalumeObjectInfo[r][c].flInParts == null )
                    {
                        continue;
                    }
                    if( _cyalumeObjectInfo[r][c].flOutParts == null )
                    {
                        continue;
                    }

                    Int32 nColorIndex = nRandomIndex % Param._colorCount;
                    nRandomIndex++;

                    _cyalumeObjectInfo[r][c].flInParts.SetMultiplyColor( Param._colorData[nColorIndex]._inColor );
                    _cyalumeObjectInfo[r][c].flOutParts.SetMultiplyColor( Param._colorData[nColorIndex]._outColor );
                }
            }
        }

        /// <summary>
        /// Accepts exactly 4 colours (one per row) or exactly 2 (one per pair of rows); any other
        /// count turns everything white.
        /// </summary>
        public void SetColorLine( ChoreographyCyalume.ChoreographyCyalumeData Param )
        {
            // Guard.
            if( Param._colorCount != ROW_COUNT  // Row.
             && Param._colorCount != (ROW_COUNT >> 1)  ) // Right-Left.
            {
                this.SetColorCommonAll( UnityEngine.Color.white );
                return;
            }

            // Row.
            if( Param._colorCount == ROW_COUNT )
            {
                // Row : A to D
                for( Int32 r = 0; r < ROW_COUNT; r++ )
                {
                    // Column.
                    for( Int32 c = 0; c < _cyalumeObjectInfo[r].Length; c++ )
                    {
                        // Guard.
                        if( _cyalumeObjectInfo[r][c].flInParts == null )
                        {
                            continue;
                        }
                        if( _cyalumeObjectInfo[r][c].flOutParts == null )
                        {
                            continue;
                        }

                        _cyalumeObjectInfo[r][c].flInParts.SetMultiplyColor( Param._colorData[r]._inColor );
                        _cyalumeObjectInfo[r][c].flOutParts.SetMultiplyColor( Param._colorData[r]._outColor );
                    }
                }
            }
            // Right-Left.
            else
            {
                // Row : A to D
                for( Int32 r = 0; r < ROW_COUNT; r++ )
                {
                    // Column.
                    for( Int32 c = 0; c < _cyalumeObjectInfo[r].Length; c++ )
                    {
                        // Guard.
                        if( _cyalumeObjectInfo[r][c].flInParts == null )
                        {
                            continue;
                        }
                        if( _cyalumeObjectInfo[r][c].flOutParts == null )
                        {
                            continue;
                        }

                        // r >> 1 maps rows 0 and 1 to colour 0, and rows 2 and 3 to colour 1.
                        _cyalumeObjectInfo[r][c].flInParts.SetMultiplyColor( Param._colorData[r >> 1]._inColor );
                        _cyalumeObjectInfo[r][c].flOutParts.SetMultiplyColor( Param._colorData[r >> 1]._outColor );
                    }
                }
            }
        }

        /// <summary>
        /// Needs exactly 2 colours and blends them by row alone. The factor r / 3 gives rows 0 to 3
        /// the weights 0, 1/3, 2/3 and 1, so row 0 gets colour 0 and row 3 gets colour 1; an
        /// entry's column position plays no part.
        /// </summary>
        public void SetColorLineLerp( ChoreographyCyalume.ChoreographyCyalumeData Param )
        {
            // Guard.
            if( Param._colorCount != (ROW_COUNT >> 1) )
            {
                this.SetColorCommonAll( UnityEngine.Color.white );
                return;
            }

            // Right-Left.
            // Row : A to D
            for( Int32 r = 0; r < ROW_COUNT; r++ )
            {
                // Column.
                for( Int32 c = 0; c < _cyalumeObjectInfo[r].Length; c++ )
                {
                    // Guard.
                    if( _cyalumeObjectInfo[r][c].flInParts == null )
                    {
                        continue;
                    }
                    if( _cyalumeObjectInfo[r][c].flOutParts == null )
                    {
                        continue;
                    }

                    UnityEngine.Color inColor  = UnityEngine.Color.Lerp( Param._colorData[0]._inColor , Param._colorData[1]._inColor , (Single)r / (Single)(ROW_COUNT-1) );
                    UnityEngine.Color outColor = UnityEngine.Color.Lerp( Param._colorData[0]._outColor, Param._colorData[1]._outColor, (Single)r / (Single)(ROW_COUNT-1) );

                    _cyalumeObjectInfo[r][c].flInParts.SetMultiplyColor( inColor );
                    _cyalumeObjectInfo[r][c].flOutParts.SetMultiplyColor( outColor );
                }
            }
        }

        /// <summary>
        /// Treats _colorWidth as band upper bounds on positionRate and takes the first band whose
        /// bound is not below the rate. With bounds 0.3, 0.6 and 1.0, a rate of 0.45 picks colour
        /// 1, and so does a rate of exactly 0.6.
        /// </summary>
        public void SetColorDiv( ChoreographyCyalume.ChoreographyCyalumeData Param )
        {
            // Guard.
            if( Param._colorCount == 0 )
            {
                this.SetColorCommonAll( UnityEngine.Color.white );
                return;
            }

            // Row : A to D
            for( Int32 r = 0; r < ROW_COUNT; r++ )
            {
                // Column.
                for( Int32 c = 0; c < _cyalumeObjectInfo[r].Length; c++ )
                {
                    // Guard.
                    if( _cyalumeObjectInfo[r][c].flInParts == null )
                    {
                        continue;
                    }
                    if( _cyalumeObjectInfo[r][c].flOutParts == null )
                    {
                        continue;
                    }

                    Single positionRate = _cyalumeObjectInfo[r][c].positionRate;
                    Int32 colorIndex = 0;

                    Int32 index;
                    for( index = 0; index < Param._colorCount; index++ )
                    {
                        if( positionRate <= Param._colorWidth[index] )
                        {
                            colorIndex = index;
                            break;
                        }
                    }
                    // index reaches _colorCount only when no bound matched, meaning the rate lies
                    // past every bound, so the last colour is used.
                    if( index == Param._colorCount )
                    {
                        colorIndex = Param._colorCount-1;
                    }

                    _cyalumeObjectInfo[r][c].flInParts.SetMultiplyColor( Param._colorData[colorIndex]._inColor );
                    _cyalumeObjectInfo[r][c].flOutParts.SetMultiplyColor( Param._colorData[colorIndex]._outColor );
                }
            }
        }

        /// <summary>
        /// Needs at least 2 colours. A rate at or below the first bound takes colour 0, and a rate
        /// past every bound takes the last colour. A rate in between blends the two colours on
        /// either side of the band it falls in.
        /// </summary>
        public void SetColorDivLerp( ChoreographyCyalume.ChoreographyCyalumeData Param )
        {
            // Guard.
            if( Param._colorCount < 2 )
            {
                this.SetColorCommonAll( UnityEngine.Color.white );
                return;
            }

            // Row : A to D
            for( Int32 r = 0; r < ROW_COUNT; r++ )
            {
                // Column.
                for( Int32 c = 0; c < _cyalumeObjectInfo[r].Length; c++ )
                {
                    // Guard.
                    if( _cyalumeObjectInfo[r][c].flInParts == null )
                    {
                        continue;
                    }
                    if( _cyalumeObjectInfo[r][c].flOutParts == null )
                    {
                        continue;
                    }

                    Single positionRate = _cyalumeObjectInfo[r][c].positionRate;

                    Int32 index;
                    for( index = 0; index < Param._colorCount; index++ )
                    {
                        if( positionRate <= Param._colorWidth[index] )
                        {
                            break;
                        }
                    }

                    UnityEngine.Color inColor;
                    UnityEngine.Color outColor;
                    if( index == 0 )
                    {
                        inColor  = Param._colorData[0]._inColor;
                        outColor = Param._colorData[0]._outColor;
                    }
                    else if( index == Param._colorCount )
                    {
                        inColor  = Param._colorData[Param._colorCount-1]._inColor;
                        outColor = Param._colorData[Param._colorCount-1]._outColor;
                    }
                    else
                    {
                        // Rescales the rate to 0..1 within its band: bounds 0.2 and 0.8 with a
                        // rate of 0.5 give (0.5 - 0.2) / (0.8 - 0.2) = 0.5, which is halfway
                        // between colours 0 and 1.
                        positionRate = ( positionRate - Param._colorWidth[index-1] ) / ( Param._colorWidth[index] - Param._colorWidth[index-1] );
                        inColor  = UnityEngine.Color.Lerp( Param._colorData[index-1]._inColor , Param._colorData[index]._inColor , positionRate );
                        outColor = UnityEngine.Color.Lerp( Param._colorData[index-1]._outColor, Param._colorData[index]._outColor, positionRate );
                    }

                    _cyalumeObjectInfo[r][c].flInParts.SetMultiplyColor( inColor );
                    _cyalumeObjectInfo[r][c].flOutParts.SetMultiplyColor( outColor );
                }
            }
        }

        private void Start()
        {
            _cyalumeControllerCommon.Start();

            FlRootManager flRootManager = FlMonoSingleton<FlRootManager>.Instance;

            // Search.
            var gameObjects = this.gameObject.GetChildren();
            // One list per row collects the matching children before they are sorted and copied
            // into _cyalumeObjectInfo.
            List<UnityEngine.GameObject>[] cyalumeObjects = new List<UnityEngine.GameObject>[ROW_COUNT];
            for( Int32 i = 0; i < cyalumeObjects.Length; i++ )
            {
                cyalumeObjects[i] = new List<UnityEngine.GameObject>();
            }
            for( Int32 i = 0; i < gameObjects.Length; i++ )
            {
                // "MOT_root" and the two anchors are matched by exact name before the prefix test;
                // because of the else-if chain, the anchors, whose names also begin with "OBJ_",
                // never reach the row branch.
                if( gameObjects[i].name == "MOT_root" )
                {
                    _RootFlBase = flRootManager.GetFlBaseFromGameObject<FlBase>(gameObjects[i]);
                }
                else if( gameObjects[i].name == "OBJ_AnchorMinX" )
                {
                    _anchorMinX = gameObjects[i].transform.position.x;
                }
                else if( gameObjects[i].name == "OBJ_AnchorMaxX" )
                {
                    _anchorMaxX = gameObjects[i].transform.position.x;
                }
                else if( String.Compare( gameObjects[i].name, 0, CYALUME_OBJECT_HEADER, 0, CYALUME_OBJECT_HEADER.Length ) == 0 )
                {
                    // Only the first four characters are compared with the prefix, so any longer
                    // name starting with "OBJ_" qualifies.
                    for( Int32 r = 0; r < ROW_COUNT; r++ )
                    {
                        // The character right after the prefix picks the row: 'a' + r runs from
                        // 'a' for row 0 to 'd' for row 3. Children with any other character there,
                        // uppercase included, are dropped.
                        if( gameObjects[i].name[CYALUME_OBJECT_HEADER.Length] == ('a'+r) )
                        {
                            cyalumeObjects[r].Add( gameObjects[i] );
                            break;
                        }
                    }
                }
            }

            // Guard.
            if( _anchorMaxX == _anchorMinX )
            {
                // If both anchors are missing, both values are 0 and this branch runs too. Every
                // row becomes an empty array so the later loops run zero times, and the division
                // by (max - min) below never gets a zero divisor.
                for( Int32 r = 0; r < ROW_COUNT; r++ )
                {
                    _cyalumeObjectInfo[r] = new CyalumeObjectInfo[0];
                }
                return;
            }

            // Create CyalumeObjectInfo.
            for( Int32 r = 0; r < ROW_COUNT; r++ )
            {
                // Sorting before the records are filled makes column c follow the name order given
                // by CompareByName.
                cyalumeObjects[r].Sort( CompareByName );
                _cyalumeObjectInfo[r] = new CyalumeObjectInfo[cyalumeObjects[r].Count];
                // Example rate: with the min anchor at -5, the max at 5 and the entry at x 2.5,
                // the rate is (2.5 + 5) / 10 = 0.75; an entry left of the min anchor gets a
                // negative rate.
                for( Int32 c = 0; c < cyalumeObjects[r].Count; c++ )
                {
                    // positionRate
                    _cyalumeObjectInfo[r][c].positionRate = ( cyalumeObjects[r][c].transform.position.x - _anchorMinX ) / ( _anchorMaxX - _anchorMinX );

                    // FlBase
                    _cyalumeObjectInfo[r][c].flBase = flRootManager.GetFlBaseFromGameObject<FlBase>(cyalumeObjects[r][c]);

                    // FlBase(InParts,OutParts,Motion)
                    var childrensGameObject = cyalumeObjects[r][c].GetChildren();
                    // An entry with no children keeps null parts and a null motion, so every
                    // colour method and UpdateCyalume skip it, though it still holds its rate and
                    // flBase.
                    if( childrensGameObject == null )
                    {
                        continue;
                    }

                    for( Int32 cc = 0; cc < childrensGameObject.Length; cc++ )
                    {
                        // Either the PLN_ name or the OBJ_ name fills a slot; if both are present,
                        // the later child in the list wins.
                        if( childrensGameObject[cc].name == "PLN_color01" || childrensGameObject[cc].name == "OBJ_color01" )
                        {
                            _cyalumeObjectInfo[r][c].flInParts = flRootManager.GetFlBaseFromGameObject<FlBase>(childrensGameObject[cc]);
                        }
                        else if( childrensGameObject[cc].name == "PLN_color02" || childrensGameObject[cc].name == "OBJ_color02" )
                        {
                            _cyalumeObjectInfo[r][c].flOutParts = flRootManager.GetFlBaseFromGameObject<FlBase>(childrensGameObject[cc]);
                        }
                        else if( childrensGameObject[cc].name == "MOT_don_side_w" || childrensGameObject[cc].name == "MOT_don_center_w" )
                        {
                            _cyalumeObjectInfo[r][c].flMotion = flRootManager.GetFlBaseFromGameObject<FlMotion>(childrensGameObject[cc]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the current choreography entry only when it is a different object from the last
        /// one applied. A Stop entry only zeroes the root speed. Any other entry restarts every
        /// motion with the entry's type name as the label, sets the root speed, and recolours by
        /// the entry's pattern.
        /// </summary>
        void UpdateCyalume()
        {
            // Guard.
            if( _cyalumeControllerCommon.choreographyCyalume == null )
            {
                return;
            }
            // A null choreographyData leaves everything as it is, including _nowCyalumeData.
            CyalumeControllerCommon.ChoreographyInfo choreographyInfo = _cyalumeControllerCommon.getNowChoreographyCyalumeData();
            if( choreographyInfo.choreographyData == null )
            {
                return;
            }
            if( _nowCyalumeData == choreographyInfo.choreographyData )
            {
                return;
            }
            // A Stop entry leaves motions and colours as they were; it is still recorded at the
            // end, so it is not applied again next frame.
            if( choreographyInfo.choreographyData._choreographyType == ChoreographyCyalume.ChoreographyType.Stop )
            {
                _RootFlBase.SetMotionSpeed( 0.0f, true );
            }
            else
            {
                // Motion
                System.String motionName = choreographyInfo.choreographyData._choreographyType.ToString();
                // The enum's ToString gives the member name, which is played as the motion label
                // on each entry that has a motion.
                for( Int32 r = 0; r < ROW_COUNT; r++ )
                {
                    for( Int32 c = 0; c < _cyalumeObjectInfo[r].Length; c++ )
                    {
                        // Guard.
                        if( _cyalumeObjectInfo[r][c].flMotion == null )
                        {
                            continue;
                        }

                        _cyalumeObjectInfo[r][c].flMotion.SetMotionStop();
                        _cyalumeObjectInfo[r][c].flMotion.SetMotionPlay( motionName );
                    }
                }

                // MotionSpeed.
                _RootFlBase.SetMotionSpeed( choreographyInfo.choreographyData._playSpeed, true );

                // Color.
                switch( choreographyInfo.choreographyData._colorPattern )
                {
                // default shares the All1 branch, so any pattern not listed here gets the first
                // colour on every member.
                case ChoreographyCyalume.ColorPattern.All1:
                default:
                    SetColorAll( choreographyInfo.choreographyData );
                    break;
                case ChoreographyCyalume.ColorPattern.Random2:
                case ChoreographyCyalume.ColorPattern.Random3:
                case ChoreographyCyalume.ColorPattern.Random4:
                case ChoreographyCyalume.ColorPattern.Random5:
                    SetColorRandom( choreographyInfo.choreographyData );
                    break;
                case ChoreographyCyalume.ColorPattern.Line2:
                case ChoreographyCyalume.ColorPattern.Line4:
                    SetColorLine( choreographyInfo.choreographyData );
                    break;
                case ChoreographyCyalume.ColorPattern.Div2:
                case ChoreographyCyalume.ColorPattern.Div3:
                case ChoreographyCyalume.ColorPattern.Div4:
                case ChoreographyCyalume.ColorPattern.Div5:
                    SetColorDiv( choreographyInfo.choreographyData );
                    break;
                }
            }

            // The entry is recorded after it is applied, so the next frame's reference check sees
            // it and skips it.
            _nowCyalumeData = choreographyInfo.choreographyData;
        }

        private void Update()
        {
            // Order per frame: the common controller's Update, then the music time (set only when
            // a LiveController instance exists), then UpdateCyalume, then PauseMotion. This makes
            // the pause handling the last thing to set the root speed in a frame.
            _cyalumeControllerCommon.Update();

            if( LiveController.IsInstanceEmpty() == false )
            {
                _cyalumeControllerCommon.choreographyTime = LiveController.instance.GetMusicTimeIgnoredTimingAdjust();
            }

            UpdateCyalume();

            // ポーズ処理
            PauseMotion();
        }

        /// <summary>
        /// ポーズ処理
        /// </summary>
        private void PauseMotion()
        {
            // 音楽をポーズしていたらモーションを止める
            var info = _cyalumeControllerCommon.getNowChoreographyCyalumeData();
            // Runs every frame when an AudioManager exists and an entry is current. A paused song
            // gives speed 0; otherwise the entry's _playSpeed is used, overwriting whatever
            // UpdateCyalume set earlier in the same frame.
            if( AudioManager.IsInstanceEmpty() == false && info.choreographyData != null )
            {
                var isPause = AudioManager.instance.IsPauseSong();
                _RootFlBase.SetMotionSpeed( ( isPause ) ? 0.0f : info.choreographyData._playSpeed, true );
            }
        }
    }
}
