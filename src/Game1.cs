using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace WindowsGame1
{
    /// <summary>
    /// 這是主要的類型，用於您的遊戲
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        
        /// <summary>
        /// Holds the previous frame's mouse state, so a press counts only on the frame the left
        /// button goes from released to pressed.
        /// </summary>
        MouseState oldMouseState;
        int Dx, Dy; //拖動使用的距離差值
        // 我們將圖片 PNG 檔利用陣列 n 個來宣告
        Texture2D[] mySpriteTexture = new Texture2D[7];
        Point[] mySpritePos = new Point[7]; //設計同樣大小的陣列來記錄座標位置
        bool dragging = false; //按住滑鼠按鈕且是滑鼠正在所選定的定點上
        int drag_N = 0; //用來記錄選定的圖片編號 n

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            Window.Title = "連續的滑鼠按鍵輸入";
            IsMouseVisible = true;
            Window.AllowUserResizing = true;
            // 640x480 is only the starting size; the user may resize the window, and positions
            // stay in pixels and are never rescaled.
            graphics.PreferredBackBufferWidth = 640;
            graphics.PreferredBackBufferHeight = 480;
        }

        /// <summary>
        /// 允許遊戲就內部初始化其要使用的任何資源和遊戲內容。
        /// 在這裡，我們可先把一些非圖形的相關變數先載入準備。
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// 在這裡，我們可以把一些遊戲圖形的相關內容，透過 Content.Load() 的方式
        /// 把資料先行載入，不過要記得，image 要加入專案的內容 (Content) 中
        /// </summary>
        protected override void LoadContent()
        {
            // 宣告並利用 sprite batch 來顯示圖形
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Textures and positions share an index, so all seven slots must be filled before
            // Update or Draw reads a width.
            // 一次宣告七張圖，第一種利用逐步建構的方式
            mySpriteTexture[0] = Content.Load<Texture2D>("D1");
            mySpriteTexture[1] = Content.Load<Texture2D>("D2");
            mySpriteTexture[2] = Content.Load<Texture2D>("D3");
            mySpriteTexture[3] = Content.Load<Texture2D>("D4");
            mySpriteTexture[4] = Content.Load<Texture2D>("D5");
            mySpriteTexture[5] = Content.Load<Texture2D>("D6");
            mySpriteTexture[6] = Content.Load<Texture2D>("D7");

            //採用 for 迴圈與陣列的方式連續設計座標位置
            for (int i = 0; i < mySpritePos.Length; i++)
            {
                // Centres start 80 pixels apart on row 100: index 0 at (40,100), index 6 at
                // (520,100). Pictures wider than 80 pixels overlap their neighbours.
                mySpritePos[i] = new Point(40 + 80 * i, 100);
            }
        }

        /// <summary>
        /// 如果你有自行加入的內容於畫面上，請您自行撰寫將其內容卸載釋出的地方
        /// </summary>
        protected override void UnloadContent()
        {
            
        }

        /// <summary>
        /// 遊戲的內容更新 (邏輯與計算的地方都寫在這裡)
        /// </summary>
        /// <param name="gameTime">提供快照當時的遊戲時間資訊</param>
        protected override void Update(GameTime gameTime)
        {
            // 這裡決定是否要離開遊戲，基本上，只要程式碼不變，是固定的
            /* 如果要撰寫遊戲主程式，基本上有兩個條件可以退出
             * 一個是利用滑鼠按下關閉鍵，另一個則是利用手把上的 beck 按鈕
             * 只要符合其中一個條件，都會呼叫 Exit() 函式來關閉視窗
             *  */
            // Back on the first gamepad ends the game; with no pad connected the state reads
            // released.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();
            //以上是關閉程式的程式碼，其餘的遊戲邏輯判斷，請您自行撰寫

            //記錄滑鼠左鍵的使用情況-宣告變數
            MouseState newMouseState = Mouse.GetState();
            //判斷滑鼠左鍵是否釋放
            if (newMouseState.LeftButton == ButtonState.Released)
            {
                // Any release ends the drag, so a later hold can only move a picture after a fresh
                // press lands on it.
                dragging = false; //是的話就將 dragging 變數設定為 flase
            }
            else
            {
                //在這裡判斷是否為第一次按下滑鼠左鍵
                if ((newMouseState.LeftButton == ButtonState.Pressed) &&
                    (oldMouseState.LeftButton == ButtonState.Released))
                {
                    //使用者按下滑鼠左鍵的那一刻，用迴圈先判斷按在哪一張圖片上
                    for (int i = 0; i < mySpritePos.Length; i++)
                    {
                        //建構矩形物件然後用來判斷，滑鼠點中的圖片範圍的位置與滑鼠位址點是否重疊
                        Rectangle mySpriteRec = new Rectangle(mySpritePos[i].X - mySpriteTexture[i].Width / 2, 
                                                            mySpritePos[i].Y - mySpriteTexture[i].Height / 2, 
                                                            mySpriteTexture[i].Width, mySpriteTexture[i].Height);
                        //判斷滑鼠按下去的地方有沒有在圖片陣列中的任何一張
                        if (mySpriteRec.Contains(newMouseState.X, newMouseState.Y))
                        {
                            dragging = true; //滿足判斷式則將拉曳設為真
                            drag_N = i;  //把圖片編號使用變數 drag_N 記錄下來
                            // Dx and Dy keep the grab offset from the centre so the picture does
                            // not jump under the cursor; a press at (130,110) on a centre of
                            // (120,100) gives Dx=10, Dy=10.
                            Dx = newMouseState.X - mySpritePos[i].X; //計算滑鼠點圖形的座標與圖形中心的距離差 x
                            Dy = newMouseState.Y - mySpritePos[i].Y; //計算滑鼠點圖形的座標與圖形中心的距離差 y
                            // Stops at the first hit, so where pictures overlap the lowest index
                            // wins, even though Draw paints higher indices on top of it.
                            break;  //如果判斷式滿足就必須暫停迴圈，避免記錄到最後一張圖的編號
                        }
                    }//for
                }//if2
                else
                {
                    //一但滑鼠按住且拉動，我們可以調整圖片的位置
                    if (newMouseState.LeftButton == ButtonState.Pressed)
                    {
                        // Only runs while the button stays held after a press that landed on a
                        // picture; a press on empty space leaves dragging false, so nothing
                        // moves.
                        //但是首先需要先檢查圖片被選取到了
                        if (dragging == true)
                        {
                            //將按下的圖片座標以滑鼠座標減去原來座標距離差的位置作為修正
                            mySpritePos[drag_N].X = newMouseState.X - Dx;
                            mySpritePos[drag_N].Y = newMouseState.Y - Dy;
                        }
                    }

                }//else
                
            }
 
            //記錄舊的滑鼠狀態
            oldMouseState = newMouseState;

            base.Update(gameTime);
        }

        /// <summary>
        /// 當遊戲需要將內容繪製於畫面上時，會啟動進行，決定畫面需要出現什麼
        /// </summary>
        /// <param name="gameTime"></param>
        protected override void Draw(GameTime gameTime)
        {
            // The screen is cleared every frame, so a dragged picture leaves no trail.
            GraphicsDevice.Clear(Color.White);

            // 先行開啟 SpriteBatch 的批次 DRAW 模式
            spriteBatch.Begin();
            // 依照圖片原本的中心去重新設計新矩形的左上角位置
            Vector2 spriteLocation;
            // 用 FOR 迴圈一口氣就可以把七張圖片全部重繪在畫面上，前提要先啟動批次 Draw 模式
            for (int i = 0; i < mySpritePos.Length; i++)
            {
                // Positions hold centres, so the top-left corner is the centre minus half the
                // texture size, the same rectangle the hit test in Update uses. Integer halving
                // drops the odd pixel.
                spriteLocation = new Vector2(mySpritePos[i].X - mySpriteTexture[i].Width / 2, mySpritePos[i].Y - mySpriteTexture[i].Height / 2);
                spriteBatch.Draw(mySpriteTexture[i], spriteLocation, Color.White);//* 繪圖至批次模式
            }
            // 結束批次 Draw 模式
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
