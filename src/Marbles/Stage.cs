/*
 * Holds the game board and runs its rules: a 10 by 10 grid of Marble, Bonus and Bomb pieces, a
 * parallel byte grid read by the path finder, a preview of the next three pieces, the score and
 * the sound effects. On each call in the play state, Update sends a selected piece along a path
 * found between two chosen cells and updates every piece. After a piece lands, Stage_JuzKoniec
 * sets zamianka, and the next Update either clears runs of five or more through Search or, if none
 * formed, drops the preview pieces onto random empty cells. Writes that fill or empty a cell in
 * marbles also set EMPTY or BUSY in marblesm, and Update rebuilds marblesm before each path
 * search. Score, preview and sound changes reach the form only through the RefreshPoints event and
 * the DrawMarbles, DrawSound and DrawPoints delegates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Microsoft.DirectX.DirectSound;
using System.Threading;


using Algorithms;

namespace Marbles
{

    class Stage
    {
        /// <summary>
        /// One generator shared by NewStage, RandMarble and the spawn step in Update.
        /// </summary>
        public static readonly Random Rand = new Random();

        /// <summary>
        /// The board is WIDTH columns by HEIGHT rows, and both grids are indexed [x, y].
        /// </summary>
        public const int WIDTH = 10;
        public const int HEIGHT = 10;
        /// <summary>
        /// Pixel size of one cell: a piece in cell (3, 2) sits at (120, 80), and the preview panel
        /// spaces its pieces by the same amount.
        /// </summary>
        public const int SIZE = 40;
        /// <summary>
        /// NewStage places this many starting marbles, and a run this long or longer is cleared.
        /// </summary>
        public const int HOW_MUCH = 5; //ile kulek musi s¹ ustawione real-live
        public const int MOVE_SIZE = 20;
        public const int EMPTY = 255; // wolne pole w tablicy punktów
        public const int BUSY = 0;  // zajête pole w tablicy punktów
        public const int OFFSET = 4;
        public const int SCALE = 100;



        /// <summary>
        /// Raised by the m_points setter with a null sender and null arguments on every score
        /// change.
        /// </summary>
        public event EventHandler RefreshPoints;
        public delegate void DrawMarblesDelegate(List<Marble> _new_marbles);
        /// <summary>
        /// Receives the freshly drawn preview list from NextMarbles; it may be null, which
        /// NextMarbles checks.
        /// </summary>
        public DrawMarblesDelegate DrawMarbles;
        public delegate void DrawSoundDelegate(bool _m_sound);
        /// <summary>
        /// Receives the new sound flag from ToggleSound.
        /// </summary>
        public DrawSoundDelegate DrawSound;
        public delegate void DrawPointsDelegate(int _m_points);
        /// <summary>
        /// Receives the current score from Points.
        /// </summary>
        public DrawPointsDelegate DrawPoints;

        /// <summary>
        /// NewStage fills every cell, and later writes replace a piece with a new empty Marble
        /// rather than null, so cells are read without null checks.
        /// </summary>
        public Marble[,] marbles = new Marble[WIDTH, HEIGHT];  //tablica przechowuj¹ca wszystkie pola ekranu
        /// <summary>
        /// Only the top-left WIDTH by HEIGHT part of this grid mirrors the board.
        /// </summary>
        public byte[,] marblesm = new byte[16, 16]; // tablica przechowuj¹ca informacje, czy wolne !!!tablica wiêksza ze wzglêdu na zakres wyszukiwania algorytmu gwiazdy.. musza³em j¹ stworzyæ wykorzystuj¹c gotowy ju¿, cudzy algorytm!!!

        /// <summary>
        /// X of -1 means no cell is chosen; Update tests and resets only the X of this point and of
        /// m_secondM.
        /// </summary>
        public Point m_firstM = new Point(-1, -1); //jako pierwsza podana kliknieta kule
        public Point m_secondM = new Point(-1, -1); // jako druga podana kliknieta kula = ruch!
        /// <summary>
        /// Set true when Search detonates a bomb that has been moved.
        /// </summary>
        public bool sbonus = false;
        /// <summary>
        /// Set when a piece lands in Stage_JuzKoniec or when SearchMarbles removes a run; Update
        /// runs its spawn step only while it is set and clears it at the end of every play-state
        /// call.
        /// </summary>
        private bool zamianka = false;
        private int _points = 0;
        public bool m_picked = false;

        //OBSLUGA PUNKTÓW
        public int m_points
        {
            get
            {
                return _points;
            }
            set
            {
                // Every assignment, including each += in Search and SearchMarbles, notifies
                // RefreshPoints listeners if any are attached.
                _points = value;
                if (RefreshPoints != null)
                    RefreshPoints(null, null);
            }
        }


        /// <summary>
        /// Buffers keyed by the GetHashCode of the resource stream. Written from thread-pool
        /// threads in PlayFromCache, under a lock on m_cache.
        /// </summary>
        public Dictionary<int, Microsoft.DirectX.DirectSound.Buffer> m_cache =
            new Dictionary<int, Microsoft.DirectX.DirectSound.Buffer>();

        // Each sound's stream is taken from the resources once, so every play of it has the same
        // hash and finds its buffer in m_cache.
        private Stream m_pyk1 = Marbles.Properties.Resources.pyk1;
        private Stream m_pyk2 = Marbles.Properties.Resources.pyk2;
        private Stream m_brak_ruchu = Marbles.Properties.Resources.brak_ruchu;

        /// <summary>
        /// Filled by NextMarbles and read by the spawn step in Update, which builds new board
        /// objects from these pieces instead of placing these ones.
        /// </summary>
        public List<Marble> new_marbles;

        /// <summary>
        /// Not assigned in this class; while it is null, PlayFromCache plays nothing.
        /// </summary>
        public Microsoft.DirectX.DirectSound.Device dSound;
        public GameState gameState = GameState.play;
        /// <summary>
        /// Searches over marblesm, so it only sees which cells are free, not which piece sits
        /// where.
        /// </summary>
        public PathFinderFast m_pathFinder;
        public bool m_sound = true;       

        /// <summary>
        /// Description passed to every DirectSound buffer built in PlayFromCache.
        /// </summary>
        public BufferDescription bufD;


        public Stage()
        {
            // NewStage must run first, because NextMarbles counts free cells through FreeCells,
            // which reads every board cell. DrawMarbles is still null here, so this first preview
            // reaches no panel by itself.
            NewStage();
            NextMarbles();

            // The path finder gets marblesm itself, which Update rewrites before every search;
            // Manhattan distance with diagonal steps turned off keeps each step to a neighbouring
            // cell in a row or column.
            m_pathFinder = new PathFinderFast(marblesm);
            m_pathFinder.Formula = HeuristicFormula.Manhattan;
            m_pathFinder.Diagonals = false;

            m_firstM.X = -1;
            m_firstM.Y = -1;
            m_secondM.X = -1;
            m_secondM.Y = -1;
        }

        /// <summary>
        /// Resets the board for a new game: all 100 cells become fresh empty Marbles wired to
        /// Stage_JuzKoniec, then HOW_MUCH pieces of random color are dropped on distinct cells.
        /// Score, preview and selection are left as they are.
        /// </summary>
        public void NewStage()
        {

            gameState = GameState.play;

            //zerowanie tablicy kulek
            for (int y = 0; y < WIDTH; y++)
                for (int x = 0; x < HEIGHT; x++)
                {
                    marbles[x, y] = new Marble();
                    marbles[x, y].type = MarblesType.empty;
                    // The subscription lets the piece report its finished move to Stage_JuzKoniec,
                    // which moves it in both grids.
                    marbles[x, y].JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                    marblesm[x, y] = EMPTY;

                }

            //wypelnienie boku zajete, ze wzgledu na algorytm backenda
            for (int y = HEIGHT; y < 16; y++)
                for (int x = WIDTH; x < 16; x++)
                {
                    marblesm[x, y] = BUSY;
                }


            //GENEROWANIE 5 KULEK NA PLANSZY
            int x_randomized;
            int y_randomized;
            for (int i = 0; i < HOW_MUCH; i++)
            {
                x_randomized = Rand.Next(0, WIDTH);
                y_randomized = Rand.Next(0, HEIGHT);

                if (marbles[x_randomized, y_randomized].type != MarblesType.empty)
                {
                    // A cell already taken makes i-- repeat this pass, so exactly HOW_MUCH
                    // distinct cells get a piece; with 100 cells and 5 pieces the retries end
                    // quickly.
                    i--;
                }
                else
                {
                    marbles[x_randomized, y_randomized].currentx = x_randomized * SIZE;
                    marbles[x_randomized, y_randomized].currenty = y_randomized * SIZE;
                    marblesm[x_randomized, y_randomized] = BUSY;
                    // Next(1, 9) yields 1 to 8, one per color case, so every chosen cell gets a
                    // color.
                    switch (Rand.Next(1, 9))
                    {
                        case 1:
                            marbles[x_randomized, y_randomized].type = MarblesType.gray;
                            break;
                        case 2:
                            marbles[x_randomized, y_randomized].type = MarblesType.green;
                            break;
                        case 3:
                            marbles[x_randomized, y_randomized].type = MarblesType.orange;
                            break;

                        case 4:
                            marbles[x_randomized, y_randomized].type = MarblesType.pink;
                            break;
                        case 5:
                            marbles[x_randomized, y_randomized].type = MarblesType.red;
                            break;
                        case 6:
                            marbles[x_randomized, y_randomized].type = MarblesType.blue;
                            break;
                        case 7:
                            marbles[x_randomized, y_randomized].type = MarblesType.yellow;
                            break;
                        case 8:
                            marbles[x_randomized, y_randomized].type = MarblesType.brown;
                            break;
                    }
                }

            }

        }

        /// <summary>
        /// Handler for a piece's JuzKoniec event with its start and end cells: moves the piece
        /// object from the first cell to the second, leaves a new empty Marble behind, updates
        /// pixel positions and marblesm, and sets zamianka so the next Update looks for runs or
        /// spawns pieces.
        /// </summary>
        private void Stage_JuzKoniec(int firstx, int firsty, int secondx, int secondy)
        {
            // Exact type checks pick the branch, because Bonus and Bomb objects also sit in the
            // Marble grid and an is-check on Marble would match them too.
            if (marbles[firstx, firsty].GetType() == typeof(Marble))
            {
                Marble bFirst = marbles[firstx, firsty];
                Marble bFirstNew = new Marble();
                bFirstNew.type = MarblesType.empty;
                bFirstNew.JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                marbles[firstx, firsty] = bFirstNew;
                marbles[firstx, firsty].currentx = firstx * SIZE;
                marbles[firstx, firsty].currenty = firsty * SIZE;
                marbles[secondx, secondy] = bFirst;
                marbles[secondx, secondy].currentx = secondx * SIZE;
                marbles[secondx, secondy].currenty = secondy * SIZE;

            }
            else if (marbles[firstx, firsty].GetType() == typeof(Bonus))
            {
                Bonus bFirst = marbles[firstx, firsty] as Bonus;
                Marble bFirstNew = new Marble();
                bFirstNew.type = MarblesType.empty;
                bFirstNew.JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                marbles[firstx, firsty] = bFirstNew;
                marbles[secondx, secondy] = bFirst;
                (marbles[secondx, secondy] as Bonus).bonusType = bFirst.bonusType;
                marbles[secondx, secondy].currentx = secondx * SIZE;
                marbles[secondx, secondy].currenty = secondy * SIZE;

            }
            else if (marbles[firstx, firsty].GetType() == typeof(Bomb))
            {
                // Besides the move, the bomb gets moved = true, which the next Search reads to
                // clear its row or column.
                Bomb bFirst = marbles[firstx, firsty] as Bomb;
                Marble bFirstNew = new Marble();
                bFirstNew.type = MarblesType.empty;
                bFirstNew.JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                marbles[firstx, firsty] = bFirstNew;
                marbles[secondx, secondy] = bFirst;
                (marbles[secondx, secondy] as Bomb).bombType = bFirst.bombType;
                marbles[secondx, secondy].currentx = secondx * SIZE;
                marbles[secondx, secondy].currenty = secondy * SIZE;
                (marbles[secondx, secondy] as Bomb).moved = true;
            }



            // Keeps the path-finder grid in step with the move.
            marblesm[secondx, secondy] = BUSY;
            marblesm[firstx, firsty] = EMPTY;

            zamianka = true;
        }
        

        /// <summary>
        /// Refills the preview list in place with three random pieces, or leaves it empty when the
        /// board has no free cell; Update treats an empty preview as the cue to end the game if no
        /// run remains. The list object is kept, so anyone holding the same reference sees the new
        /// contents.
        /// </summary>
        public void NextMarbles()
        {
            if (new_marbles == null)
            {
                new_marbles = new List<Marble>();
            }

            new_marbles.Clear();

            if (FreeCells() > 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    new_marbles.Add(RandMarble());
                }
            }

            if (DrawMarbles != null)
            {
                DrawMarbles(new_marbles);
            }

        }

        //losuje nowy marble
        public Marble RandMarble()
        {
            // Builds one random preview piece: a plain colored marble, a Bonus or a Bomb.
            Marble marble = new Marble();
            marble.JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);

            // Next(0, 1001) gives 0 to 1000, 1001 values: 0 to 880 (881 values, about 88%) makes a
            // plain marble, 881 to 990 (110 values, about 11%) a bonus, and 991 to 1000 (10
            // values, about 1%) a bomb.
            int rand = Rand.Next(0, 1001);

            if (rand >= 0 && rand <= 880)
            {
                // 1 to 8, one per color; each case builds a new Marble of that color in place of
                // the one created above.
                int rand2 = Rand.Next(1, 9);
                switch (rand2)
                {
                    case 1:
                        marble = new Marble();
                        marble.type = MarblesType.gray;
                        break;
                    case 2:
                        marble = new Marble();
                        marble.type = MarblesType.green;
                        break;
                    case 3:
                        marble = new Marble();
                        marble.type = MarblesType.orange;
                        break;

                    case 4:
                        marble = new Marble();
                        marble.type = MarblesType.pink;
                        break;
                    case 5:
                        marble = new Marble();
                        marble.type = MarblesType.red;
                        break;
                    case 6:
                        marble = new Marble();
                        marble.type = MarblesType.blue;
                        break;
                    case 7:
                        marble = new Marble();
                        marble.type = MarblesType.yellow;
                        break;
                    case 8:
                        marble = new Marble();
                        marble.type = MarblesType.brown;
                        break;

                }

            }
            else if (rand > 880 && rand <= 990)
            {
                // 1 to 6, one per bonus kind, with dynamit as the sixth.
                int rand2 = Rand.Next(1, 7);
                switch (rand2)
                {
                    case 1:
                        marble = new Bonus();
                        (marble as Bonus).bonusType = BonusType.gray_orange;
                        marble.JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                        break;
                    case 2:
                        marble = new Bonus();
                        (marble as Bonus).bonusType = BonusType.brown_yellow;
                        marble.JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                        break;
                    case 3:
                        marble = new Bonus();
                        (marble as Bonus).bonusType = BonusType.red_green;
                        marble.JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                        break;
                    case 4:
                        marble = new Bonus();
                        (marble as Bonus).bonusType = BonusType.blue_pink;
                        marble.JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                        break;
                    case 5:
                        marble = new Bonus();
                        (marble as Bonus).bonusType = BonusType.allmarbles;
                        marble.JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                        break;
                    case 6:
                        marble = new Bonus();
                        (marble as Bonus).bonusType = BonusType.dynamit;
                        marble.JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                        break;
                }
            }
            else
            {
                // 1 or 2: a horizontal or a vertical bomb.
                int rand2 = Rand.Next(1, 3);
                switch (rand2)
                {
                    case 1:
                        marble = new Bomb();
                        (marble as Bomb).bombType = BombType.horisontalbomb;
                        break;
                    case 2:
                        marble = new Bomb();
                        (marble as Bomb).bombType = BombType.verticalbomb;
                        break;
                }
            }
            return marble;
        }


        //RYSOWANIE
        public void Draw(Graphics g)
        {
            // Each piece draws itself at its own currentx and currenty, so the loop order does not
            // change the picture.
            for (int x = 0; x < WIDTH; x++)
                for (int y = 0; y < HEIGHT; y++)
                {
                    marbles[x, y].Draw(g);
                }
        }



        //Update I Search


        internal void Update()
        {
            // All work is skipped outside the play state, so end_game or game_over freezes the
            // board.
            if (gameState == GameState.play)
            {

                // A move starts only when both cells are chosen and no piece is still animating.
                if (m_firstM.X != -1 && m_secondM.X != -1 && !IsAnimation())
                {
                    int y, x;
                    // marblesm is rebuilt from the pieces: an empty plain Marble is EMPTY and
                    // anything else, including Bonus and Bomb, is BUSY, so a found path only
                    // crosses free cells.
                    for (x = 0; x < HEIGHT; x++)
                        for (y = 0; y < WIDTH; y++)
                        {
                            if (marbles[y, x].GetType() == typeof(Marble))
                            {
                                if (marbles[y, x].type == MarblesType.empty)
                                {
                                    marblesm[y, x] = EMPTY;
                                }
                                else
                                {
                                    marblesm[y, x] = BUSY;
                                }
                            }
                            else
                                marblesm[y, x] = BUSY;

                        }
                    // A null result means no path; otherwise the node list is reversed and handed
                    // to the piece at the first cell, and setting AnimState.go makes IsAnimation
                    // report true until that flag is cleared.
                    List<PathFinderNode> resultPath = m_pathFinder.FindPath(m_firstM, m_secondM);
                    if (resultPath != null)
                    {
                        resultPath.Reverse();
                        marbles[m_firstM.X, m_firstM.Y].marble_path = resultPath;
                        marbles[m_firstM.X, m_firstM.Y].AnimState.go = true;
                        // Resetting X alone is enough, because the selection test reads only X.
                        m_firstM.X = -1;
                        m_secondM.X = -1;
                        
                    }
                    else if (resultPath == null) // je¿eli null- gracz mo¿e podjêæ nastêpn¹ decyzjê... nie wybiera na oœlep.. inaczej- bool zablokuje drugi wybór po jednym klikniêciu
                    {
                        m_firstM.X = -1;
                        m_secondM.X = -1;
                        playSoundFromResource(SoundType.unable_move);
                    }
                }

                // Every piece's Update runs on each call, after any new path has been assigned.
                for (int x = 0; x < WIDTH; x++)
                    for (int y = 0; y < HEIGHT; y++)
                    {
                        marbles[x, y].Update();
                    }

                //przegrana...
                if (FreeCells() == 0 && !Search())
                {
                    // Search here is not just a test: if the full board still holds a run, the
                    // call removes and scores it, which frees cells instead of ending the game.
                    gameState = GameState.end_game;
                }

                // The Search in this condition also clears any run the landed piece completed, and
                // a true result skips spawning, so a scoring move adds no new pieces.
                // Short-circuiting means Search runs here only while zamianka is set.
                if (zamianka == true && !Search() && gameState == GameState.play && !IsAnimation())
                {
                    // Each preview piece is placed only while a free cell remains; once the board
                    // fills, the rest are dropped.
                    foreach (Marble m in new_marbles)
                    {
                        if (FreeCells() > 0)
                        {
                            int x_randomized;
                            int y_randomized;
                            // Retries until it lands on a plain empty Marble. FreeCells() > 0
                            // guarantees one exists.
                            do
                            {
                                x_randomized = Rand.Next(0, WIDTH);
                                y_randomized = Rand.Next(0, HEIGHT);
                            } while (marbles[x_randomized, y_randomized].GetType() == typeof(Bonus) || marbles[x_randomized, y_randomized].GetType() == typeof(Bomb) || (marbles[x_randomized, y_randomized].GetType() == typeof(Marble) && marbles[x_randomized, y_randomized].type != MarblesType.empty));

                            // The board gets a new object of the same concrete type and kind, not
                            // the preview object itself, wired to Stage_JuzKoniec and marked BUSY.
                            if (m.GetType() == typeof(Bonus))
                            {
                                marbles[x_randomized, y_randomized] = new Bonus();
                                (marbles[x_randomized, y_randomized] as Bonus).bonusType = (m as Bonus).bonusType;
                                marbles[x_randomized, y_randomized].currentx = x_randomized * SIZE;
                                marbles[x_randomized, y_randomized].currenty = y_randomized * SIZE;
                                marblesm[x_randomized, y_randomized] = BUSY;
                                marbles[x_randomized, y_randomized].JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                            }
                            else if (m.GetType() == typeof(Marble))
                            {
                                marbles[x_randomized, y_randomized] = new Marble();
                                marbles[x_randomized, y_randomized].type = m.type;
                                marbles[x_randomized, y_randomized].currentx = x_randomized * SIZE;
                                marbles[x_randomized, y_randomized].currenty = y_randomized * SIZE;
                                marblesm[x_randomized, y_randomized] = BUSY;
                                marbles[x_randomized, y_randomized].JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                            }
                            else if (m.GetType() == typeof(Bomb))
                            {

                                marbles[x_randomized, y_randomized] = new Bomb();
                                (marbles[x_randomized, y_randomized] as Bomb).bombType = (m as Bomb).bombType;
                                marbles[x_randomized, y_randomized].currentx = x_randomized * SIZE;
                                marbles[x_randomized, y_randomized].currenty = y_randomized * SIZE;
                                marblesm[x_randomized, y_randomized] = BUSY;
                                marbles[x_randomized, y_randomized].JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                            }
                        }
                    }
                    // An empty preview means NextMarbles found no free cell; with no run left to
                    // clear, the game is over.
                    if (new_marbles.Count == 0)
                    {
                        if (!Search())
                        {
                            gameState = GameState.game_over;
                        }
                    }
                    else
                    {
                        // Placed pieces can complete a run, so Search is called for its removals
                        // and its result is not needed. The preview is refreshed only while free
                        // cells remain; otherwise the old list stays.
                        Search();
                        if (FreeCells() > 0)
                        {
                            NextMarbles();
                        }
                    }
                }
                // Cleared unconditionally, which also drops the flag Search sets when it removes a
                // run, so a removal does not lead to a spawn on the next call.
                zamianka = false;

            }

        }


        //metoda zwraca iloœæ wolnych miejsc
        public int FreeCells()
        {
            // Counts cells whose object is exactly a Marble with type empty; Bonus and Bomb cells
            // count as taken. On a fresh board this is 100 - HOW_MUCH = 95.
            int i = 0;
            for (int x = 0; x < WIDTH; x++)
                for (int y = 0; y < HEIGHT; y++)
                {
                    if (marbles[x, y].GetType() != typeof(Bonus) && marbles[x, y].GetType() != typeof(Bomb) && marbles[x, y].GetType() == typeof(Marble) && marbles[x, y].type == MarblesType.empty)
                    {
                        i++;
                    }
                }

            return i;
        }

        //Sprawdzanie, czy która z kul wykonuje jawnie ruch
        public bool IsAnimation()
        {
            // Returns at the first moving piece; true holds back both new moves and the spawn step
            // in Update.
            for (int x = 0; x < WIDTH; x++)
                for (int y = 0; y < HEIGHT; y++)
                {
                    if (marbles[x, y].AnimState.go == true)
                    {
                        return true;
                    }
                }
            
            return false;
        }

        /// <summary>
        /// Clears everything that scores now: first each bomb flagged moved wipes its row or
        /// column, then runs of HOW_MUCH or more are removed in four directions. It returns true if
        /// anything was cleared, and because it changes the board and the score, each call site
        /// acts on the board rather than only asking.
        /// </summary>
        public bool Search()
        {
            //5 w linii
            bool b = false;

            //sprawdzanie, czy nie wystapi³a eksplodacja przy zamianie... nie the cleanest way...
            for (int x = 0; x < WIDTH; x++)
                for (int y = 0; y < HEIGHT; y++)
                {
                    // A bomb detonates only after Stage_JuzKoniec has set moved, that is after it
                    // landed from a move; spawned bombs stay inert.
                    if (marbles[x, y].GetType() == typeof(Bomb))
                    {
                        if ((marbles[x, y] as Bomb).moved == true)
                        {
                            b = true;
                            if ((marbles[x, y] as Bomb).bombType == BombType.horisontalbomb)
                            {
                                sbonus = true;
                                playSoundFromResource(SoundType.cut);
                                // The whole row y, the bomb included, becomes empty Marbles for a
                                // flat 10 points, and the cut sound is requested first.
                                for (int xx = 0; xx < WIDTH; xx++)
                                {
                                    Marble m_new1 = new Marble();
                                    m_new1.type = MarblesType.empty;
                                    marbles[xx, y] = m_new1;
                                    marbles[xx, y].JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                                    marblesm[xx, y] = EMPTY;


                                }
                                m_points += 10;
                            }
                            else if ((marbles[x, y] as Bomb).bombType == BombType.verticalbomb)
                            {
                                sbonus = true;
                                playSoundFromResource(SoundType.cut);
                                // Same for column x: every cell in it is emptied for 10 points.
                                for (int yy = 0; yy < HEIGHT; yy++)
                                {
                                    Marble m_new1 = new Marble();
                                    m_new1.type = MarblesType.empty;
                                    marbles[x, yy] = m_new1;
                                    marbles[x, yy].JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                                    marblesm[x, yy] = EMPTY;
                                }
                                m_points += 10;
                            }
                        }
                    }
                }


            //pionowo  0 1
            if (SearchMarbles(0, 1) == true)
            {
                b = true;
            }
            //poziomo   1 0
            if (SearchMarbles(1, 0) == true)
            {
                b = true;
            }

            //na skos 11
            if (SearchMarbles(1, 1) == true)
            {
                b = true;
            }

            //na skos2 -1 1
            if (SearchMarbles(-1, 1) == true)
            {
                b = true;
            }


            // b is true if a bomb or any of the four direction scans cleared cells. The scans run
            // vertical, horizontal, then the two diagonals, so a cell shared by two runs is
            // emptied by the first scan and the later one no longer counts it.
            return b;
        }

        /// <summary>
        /// Scans from every start cell in direction (_mx, _my) and removes a run of five or more as
        /// soon as it is counted. x is the outer loop, taken from the side a run starts on (right
        /// to left when _mx is negative), and y the inner, so each run is met at its first cell;
        /// later start cells see cells already emptied.
        /// </summary>
        public bool SearchMarbles(int _mx, int _my)
        {
            // ile holds the run length at the current start cell, runType the color a dynamit
            // clear would remove, and czyDvd whether a dynamit bonus was met along the run.
            bool b = false;
            int ile = 0;
            MarblesType runType = MarblesType.empty;
            bool czyDvd = false;

            //wyszukiwanie kolejnych, 5kul jednakowego rodzaju
            for (int x = _mx < 0 ? WIDTH - 1 : 0; x >= 0 && x < WIDTH; x += _mx < 0 ? -1 : 1)
            {
                for (int y = 0; y < HEIGHT; y++)
                {
                    // A plain Marble start: empty cells start nothing; otherwise the run extends
                    // over marbles of the same color and over bonuses whose marbleList holds that
                    // color, and it stops at a bomb, another color, an empty cell, a bonus without
                    // the color, or the board edge.
                    if (marbles[x, y].GetType() == typeof(Marble))
                    {
                        Marble locMarb = marbles[x, y];
                        runType = locMarb.type;
                        czyDvd = false;

                        if (locMarb.type == MarblesType.empty)
                        {
                            continue;
                        }

                        // Example scanning right: red, red, a bonus listing red, red, red gives
                        // ile = 5, and the run is removed.
                        ile = 1;

                        for (int xx = x + _mx, yy = y + _my; xx >= 0 && xx < WIDTH && yy >= 0 && yy < HEIGHT; xx += _mx, yy += _my)
                        {
                            if (marbles[xx, yy].GetType() == typeof(Bomb))
                            {
                                break;
                            }

                            if (marbles[xx, yy].GetType() == typeof(Marble))
                            {
                                if (marbles[xx, yy].type == locMarb.type)
                                {
                                    ile++;
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }


                            if (marbles[xx, yy].GetType() == typeof(Bonus))
                            {
                                bool znalazl = false;

                                if ((marbles[xx, yy] as Bonus).bonusType == BonusType.dynamit)
                                {
                                    czyDvd = true;
                                }

                                foreach (MarblesType mt in (marbles[xx, yy] as Bonus).marbleList)
                                {
                                    if (mt == locMarb.type)
                                    {
                                        ile++;
                                        znalazl = true;
                                        break;
                                    }
                                }

                                if (znalazl == false)
                                {
                                    break;
                                }
                            }

                        }
                    }
                    else if (marbles[x, y].GetType() == typeof(Bonus))
                    {

                        // A bonus start: a first pass looks along the direction for the run's
                        // color, stepping over bonuses of the same kind or listed in bonusList,
                        // and takes the type of the first plain Marble it reaches if marbleList
                        // contains it; a second pass then counts from the start.
                        czyDvd = false;
                        Bonus locMarb = marbles[x, y] as Bonus;
                        if (locMarb.bonusType == BonusType.dynamit)
                        {
                            czyDvd = true;
                        }
                        MarblesType mt = MarblesType.empty;
                        ile = 1;

                        int xx = x + _mx;
                        int yy = y + _my;

                        //petla, która szuka, co to za kula specjalna wystêpuje
                        for (; xx >= 0 && xx < WIDTH && yy >= 0 && yy < HEIGHT; )
                        {
                            if (marbles[xx, yy].GetType() == typeof(Bomb))
                            {
                                break;
                            }

                            if (marbles[xx, yy].GetType() == typeof(Bonus))
                            {
                                if ((marbles[xx, yy] as Bonus).bonusType == locMarb.bonusType)
                                {
                                    xx += _mx;
                                    yy += _my;
                                    continue;
                                }
                                else
                                {
                                    bool znalazl = false;

                                    foreach (BonusType bt in locMarb.bonusList)
                                    {
                                        if ((marbles[xx, yy] as Bonus).bonusType == bt)
                                        {
                                            xx += _mx;
                                            yy += _my;
                                            znalazl = true;
                                            break;
                                        }
                                    }

                                    if (znalazl)
                                    {
                                        continue;
                                    }

                                    break;
                                }
                            }

                            if (marbles[xx, yy].GetType() == typeof(Marble))
                            {
                                foreach (MarblesType bt in locMarb.marbleList)
                                {
                                    if (marbles[xx, yy].type == bt)
                                    {
                                        mt = bt;
                                        runType = bt; // this is for check, if true in dvd!
                                        break;

                                    }
                                }

                                break;

                            }
                        }

                        // No matching marble was found, so this bonus starts no run.
                        if (mt == MarblesType.empty)
                        {
                            continue;
                        }

                        // The second pass restarts right after the bonus; ile already counts the
                        // bonus itself as 1.
                        xx = x + _mx;
                        yy = y + _my;

                        // petla , ktora ewentualnie do ile doda liczb
                        for (; xx >= 0 && xx < WIDTH && yy >= 0 && yy < HEIGHT; xx += _mx, yy += _my)
                        {
                            if (marbles[xx, yy].GetType() == typeof(Bomb))
                            {
                                break;
                            }

                            if (marbles[xx, yy].GetType() == typeof(Bonus))
                            {
                                if ((marbles[xx, yy] as Bonus).bonusType == BonusType.dynamit)
                                {
                                    czyDvd = true;
                                }

                                if ((marbles[xx, yy] as Bonus).bonusType == locMarb.bonusType)
                                {
                                    ile++;
                                    continue;
                                }
                                else
                                {
                                    bool znalazl = false;

                                    foreach (BonusType bt in locMarb.bonusList)
                                    {
                                        if ((marbles[xx, yy] as Bonus).bonusType == bt)
                                        {
                                            ile++;
                                            znalazl = true;
                                            break;
                                        }
                                    }

                                    if (znalazl)
                                    {
                                        continue;
                                    }

                                    break;
                                }
                            }

                            // Plain marbles count only in the color chosen by the first pass.
                            if (marbles[xx, yy].GetType() == typeof(Marble))
                            {
                                if (marbles[xx, yy].type == mt)
                                {
                                    ile++;
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }

                    else if (marbles[x, y].GetType() == typeof(Bomb))
                    {
                        // A bomb never starts a run, and skipping here also keeps an ile left over
                        // from an earlier start cell from being tested.
                        continue;
                    }



                    // Example: a run of 6 scores 60 points, on top of any dynamit clear.
                    if (ile >= HOW_MUCH)
                    {
                        b = true;

                        System.Console.WriteLine("{0}", ile);
                        System.Console.WriteLine("---");

                        // Cells are emptied from the start cell onward along the direction, and
                        // the cut sound is requested once per cell.
                        for (int ileDel = 0; ileDel < ile; ileDel++)
                        {

                            playSoundFromResource(SoundType.cut);
                            int cell_x = x + _mx * ileDel;
                            int cell_y = y + _my * ileDel;
                            Marble m_new1 = new Marble();
                            m_new1.type = MarblesType.empty;
                            if (cell_x >= WIDTH)
                                cell_x = WIDTH - 1;
                            if (cell_x < 0)
                                cell_x = 0;
                            if (cell_y >= HEIGHT)
                                cell_y = HEIGHT - 1;
                            if (cell_y < 0)
                                cell_y = 0;
                            marbles[cell_x, cell_y] = m_new1;
                            marbles[cell_x, cell_y].JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);

                            // zamianka tells Update the board changed; Update clears it again
                            // after its spawn check.
                            zamianka = true;
                            marblesm[cell_x, cell_y] = EMPTY;

                        }
                        m_points += (ile * 10);
                        // A dynamit bonus met along the run also empties every cell on the board
                        // whose type equals the run's color, with no extra points.
                        if (czyDvd == true && runType != MarblesType.empty)
                        {
                            for (int xxx = 0; xxx < WIDTH; xxx++)
                                for (int yyy = 0; yyy < HEIGHT; yyy++)
                                {
                                    if (marbles[xxx, yyy].type == runType)
                                    {
                                        Marble m_new2 = new Marble();
                                        m_new2.type = MarblesType.empty;
                                        marbles[xxx, yyy] = m_new2;
                                        marbles[xxx, yyy].JuzKoniec += new Marble.Skonczylam(Stage_JuzKoniec);
                                        zamianka = true;
                                        marblesm[xxx, yyy] = EMPTY;
                                    }
                                }
                            // Reset so a later run found from another start cell in this scan does
                            // not repeat the board-wide clear unless it meets dynamit itself.
                            czyDvd = false;
                            runType = MarblesType.empty;
                        }
                    }
                }
            }

            return b;
        }





        //wyciszanie dŸwiêku oraz dŸwiêki
        internal void ToggleSound()
        {
            // Flips the flag that gates every sound request.
            m_sound = !m_sound;
            // Invoked without a null check, so calling ToggleSound before DrawSound is assigned
            // throws NullReferenceException.
            DrawSound(m_sound);
        }
        /// <summary>
        /// Hands playback to a thread-pool thread, so building and playing a buffer does not hold
        /// up the caller; nothing is queued while sound is off.
        /// </summary>
        private void PlaySound(Stream stream)
        {
            
            // zabezpieczenie przed og³uszaniem graczy...
            if (m_sound == true)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(PlayFromCache), stream);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread: finds or builds the DirectSound buffer for the stream,
        /// then plays it.
        /// </summary>
        private void PlayFromCache(object o)
        {
            if (dSound != null)
            {
                Stream stream = (Stream)o;
                int hash = stream.GetHashCode();
                Microsoft.DirectX.DirectSound.Buffer tmp_buffer;
                // The lock covers both the lookup and the load, so two threads playing the same
                // sound build at most one buffer for it.
                lock (m_cache)
                if (!m_cache.ContainsKey(hash))
                {
                    // The stream is rewound because the same resource object is used on every play
                    // and an earlier read may have left its position elsewhere.
                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                    try
                    {
                        tmp_buffer = new Microsoft.DirectX.DirectSound.Buffer(stream, bufD, dSound);
                        m_cache.Add(hash, tmp_buffer);
                    }
                    catch
                    {
                        // Any failure while building the buffer ends this call without sound;
                        // leaving the block by return also releases the lock.
                        return;
                    }

                }
                Microsoft.DirectX.DirectSound.Buffer buffer = null;

                // The lookup is repeated under the lock, while Play runs outside it so other
                // threads are not held while it runs.
                lock (m_cache)
                m_cache.TryGetValue(hash, out buffer);
                if (buffer != null)
                {
                    // Priority 0 with default flags plays the buffer once, without looping.
                    buffer.Play(0, Microsoft.DirectX.DirectSound.BufferPlayFlags.Default);
                }

            }

            return;
        }

        /// <summary>
        /// Maps picked, unplicked and unable_move to their streams; any other SoundType value plays
        /// nothing here.
        /// </summary>
        public void playSoundFromResource(SoundType which_sound)
        {
            if (m_sound == true)
            {
                if (which_sound == SoundType.picked)
                {
                    PlaySound(m_pyk1);
                }
                else if (which_sound == SoundType.unplicked)
                {
                    PlaySound(m_pyk2);
                }
                else if (which_sound == SoundType.unable_move)
                {
                    PlaySound(m_brak_ruchu);
                }
            }

        }
        
        internal void Points()
        {
            // Pushes the current score through DrawPoints, which is called without a null check
            // and so must be assigned first.
            DrawPoints(m_points);
        }


    }
}
