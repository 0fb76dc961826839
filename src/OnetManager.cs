/*
 * Runs a pair-matching puzzle on an 8 by 10 card grid, held in _boardData with an empty one-cell
 * border around it. Start clears and rebuilds the card objects, places one anchor over every
 * padded cell after a short delay, generates a layout and shows it. Clicks go through CardClicked,
 * which keeps one selected card. When a second card is clicked, IsPairValid searches for a path of
 * at most two turns through empty cells. A match makes ProcessPair clear both cells, add score and
 * draw the route with the Lines rects between anchors. The game ends when no typed cell is left.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SellaVan;
using UnityEngine;
using UnityEngine.UI;

public class OnetManager : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// Easy layout is 8 columns by 10 rows: 80 cards, or 40 pairs. _boardData adds one empty cell
    /// on every side, so it is 10 by 12.
    /// </summary>
    public const int BOARD_COUNT_EASY = 80;
    public const int BOARD_COUNT_EASY_X = 8;
    public const int BOARD_COUNT_EASY_Y = 10;

    /// <summary>
    /// Hard layout is 12 by 13, 156 cards.
    /// </summary>
    public const int BOARD_COUNT_HARD = 156;
    public const int BOARD_COUNT_HARD_X = 12;
    public const int BOARD_COUNT_HARD_Y = 13;

    #endregion

    [Header("Gameplay")]
    public GameManager Game;
    public Text ScoreUI;

    [Header("Card and Board")]
    public GameObject CardPrefab;
    public GameObject BoardEasy;
    public GameObject BoardHard;
    /// <summary>
    /// Padded grid indexed [x, y]. 0 is an empty cell and any other value is a card type. The outer
    /// rows and columns stay 0 so routes can run around the outside of the cards.
    /// </summary>
    private int[,] _boardData;
    private int _boardHeight;
    private int _boardWidth;
    /// <summary>
    /// Pairs still on the board: GeneratePuzzle sets it to 40 and ProcessPair subtracts one per
    /// match.
    /// </summary>
    private int _pairCount;
    /// <summary>
    /// One anchor per padded cell, used as line endpoints when a route is drawn; border anchors sit
    /// outside the card grid.
    /// </summary>
    private GameObject[,] _anchors;
    /// <summary>
    /// Indexed by card coordinates, which are padded board coordinates minus one on each axis.
    /// </summary>
    private Card[,] _cards;
    /// <summary>
    /// Offset between neighbouring cards: x is one column step and y one row step, read from card
    /// positions in SetupAnchor.
    /// </summary>
    private Vector3 _cardGap;
    /// <summary>
    /// Currently selected card, or null until the first click on a typed cell.
    /// </summary>
    private Card _activeCard;
    private Card _activeSecondCard;

    [Header("Line")]
    public RectTransform[] Lines;

    /// <summary>
    /// Parent of every anchor, so their localPositions share the one space that ProcessPair
    /// measures segment lengths in.
    /// </summary>
    public Transform Anchor;
    public GameObject AnchorPrefab;

    #region Unity Methods

    private void Start()
    {
        // Order matters: GeneratePuzzle writes into the arrays InitializeBoard allocates, and
        // RefreshVisual reads the types GeneratePuzzle writes.
        GameData.Score = 0;

        InitializeBoard();
        GeneratePuzzle();
        RefreshVisual();

        Game.OnSpeedHackDetected += SpeedHackDetected;
    }

    private void OnDestroy()
	{
        Game.OnSpeedHackDetected -= SpeedHackDetected;
    }

    #endregion

    #region SpeedHack

    private void SpeedHackDetected()
    {
        Debug.LogError("SPEED HACK DETECTED");
    }

    #endregion

    #region Initialize

    private void InitializeBoard()
    {
        // Hide all lines
        HideLines();

        // Initialize Easy Board
        {
            // Adds a one-cell border on every side, so 8 by 10 cards become a 10 by 12 grid.
            _boardHeight = BOARD_COUNT_EASY_Y + 2;
            _boardWidth = BOARD_COUNT_EASY_X + 2;
            _boardData = new int[_boardWidth, _boardHeight];
            for (int i = 0; i < _boardWidth; i++)
            {
                for (int j = 0; j < _boardHeight; j++)
                {
                    _boardData[i, j] = 0;
                }
            }

            Transform easyTrans = BoardEasy.transform;
            _cards = new Card[_boardWidth - 2, _boardHeight - 2];

            // Removes any card objects already under the easy board before new ones are created.
            for (int i = easyTrans.childCount; i > 0; i--)
            {
                GameObject.Destroy(easyTrans.GetChild(i - 1).gameObject);
            }

            _anchors = new GameObject[_boardWidth, _boardHeight];

            for (int j = 0; j < _boardHeight - 2; j++)
            {
                for (int i = 0; i < _boardWidth - 2; i++)
                {
                    GameObject go = Instantiate(CardPrefab, Vector3.zero, Quaternion.identity);
                    go.name = "card - " + i + "," + j;
                    go.transform.SetParent(easyTrans);
                    go.GetComponent<RectTransform>().localScale = Vector3.one;

                    Card card = go.GetComponent<Card>();
                    card.XCoordinate = i;
                    card.YCoordinate = j;
                    // Cards report their own card coordinates through OnClick; CardClicked
                    // converts them to board cells.
                    card.OnClick += CardClicked;

                    _cards[i, j] = card;
                }
            }

            // Anchors copy card world positions, so they are placed 0.1 s later rather than in
            // this call.
            Invoke("SetupAnchor", 0.1f);
        }
    }

    /// <summary>
    /// Interior anchors sit on their card. Border anchors sit on the nearest edge card, pushed
    /// outward by 0.8 of a card step.
    /// </summary>
    private void SetupAnchor()
    {
        // Center anchor
        for (int i = 0; i < _boardHeight-2; i++)
        {
            for (int j = 0; j < _boardWidth-2; j++)
            {
                SetupAnchorPos(j + 1, i + 1, j, i);
            }
        }

        // Card (1,0) minus card (0,1): x is the column step, and y is how far row 0 sits above row
        // 1.
        _cardGap = _cards[1, 0].transform.position - _cards[0, 1].transform.position;

        // Top-bottom line
        for (int i = 1; i < _boardWidth-1; i++)
        {
            // With the 10 by 12 grid, anchor (3,0) sits above card (2,0) and anchor (3,11) sits
            // below card (2,9).
            SetupAnchorPos(i, 0, i - 1, 0, Vector3.up * _cardGap.y*0.8f);
            SetupAnchorPos(i, _boardHeight-1, i - 1, _boardHeight - 3, Vector3.down * _cardGap.y * 0.8f);
        }

        // Left - right line
        for (int i = 1; i < _boardHeight-1; i++)
        {
            SetupAnchorPos(0, i, 0, i - 1, Vector3.left * _cardGap.x * 0.8f);
            SetupAnchorPos(_boardWidth-1, i, _boardWidth - 3, i - 1, Vector3.right * _cardGap.x * 0.8f);
        }

        // Corner
        SetupAnchorPos(0, 0, 0, 0, Vector3.up * _cardGap.y * 0.8f + Vector3.left * _cardGap.x * 0.8f);
        // Corner anchors combine both offsets, so they sit diagonally outside the corner cards.
        SetupAnchorPos(0, _boardHeight - 1, 0, _boardHeight - 3, Vector3.down * _cardGap.y * 0.8f + Vector3.left * _cardGap.x * 0.8f);
        SetupAnchorPos(_boardWidth-1, 0, _boardWidth - 3, 0, Vector3.up * _cardGap.y * 0.8f + Vector3.right * _cardGap.x * 0.8f);
        SetupAnchorPos(_boardWidth - 1, _boardHeight - 1, _boardWidth - 3, _boardHeight - 3, Vector3.down * _cardGap.y * 0.8f + Vector3.right * _cardGap.x * 0.8f);
    }

    private void SetupAnchorPos(int anchorX, int anchorY, int cardX, int cardY)
    {
        SetupAnchorPos(anchorX, anchorY, cardX, cardY, Vector3.zero);
    }

    /// <summary>
    /// gap is added to the card's world position; the anchor keeps that world position after being
    /// parented to Anchor.
    /// </summary>
    private void SetupAnchorPos(int anchorX, int anchorY, int cardX, int cardY, Vector3 gap)
    {
        GameObject go = Instantiate(AnchorPrefab, Vector3.zero, Quaternion.identity);
        go.name = "anchor " + anchorX + "," + anchorY;
        go.transform.SetParent(Anchor);
        go.transform.position = _cards[cardX, cardY].transform.position + gap;

        _anchors[anchorX, anchorY] = go;
    }

    /// <summary>
    /// Called at start and before each new route is drawn, so segments from an earlier match do not
    /// stay visible.
    /// </summary>
    private void HideLines()
    {
        for (int i = 0; i < Lines.Length; i++)
        {
            Lines[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the layout in reverse: from a full grid it repeatedly empties a cell, then empties a
    /// partner reachable with at most two turns. Each pair was connectable while all later pairs
    /// were still present, so playing the pairs in the order they were made clears the board.
    /// </summary>
    private void GeneratePuzzle()
    {
        // 40 pairs for the 80-card board.
        _pairCount = BOARD_COUNT_EASY / 2;

        // Generate seed
        List<Vector2> seeds = new List<Vector2>();
        for (int x = 1; x < _boardWidth -1; x++)
        {
            for (int y = 1; y < _boardHeight -1; y++)
            {
                // 1 only marks an occupied cell here; real types are written at the end.
                _boardData[x, y] = 1;

                // Create seed
                seeds.Add(new Vector2(x, y));
            }
        }

        // Fill the border
        for (int i = 0; i < _boardWidth; i++)
        {
            _boardData[i, 0] = 0;
            _boardData[i, _boardHeight - 1] = 0;
        }
        for (int i = 1; i < _boardHeight - 1; i++)
        {
            _boardData[0, i] = 0;
            _boardData[_boardWidth - 1, i] = 0;
        }

        // Generate Seed
        List<BFSNode> seedNode = new List<BFSNode>();
        // Vertical border
        for (int i = 1; i < _boardWidth - 1; i++)
        {
            // At Top
            seedNode.Add(new BFSNode(i, 1, BFSNode.Direction.N));
            // Bottom
            seedNode.Add(new BFSNode(i, _boardHeight - 2, BFSNode.Direction.N));
        }
        // Horizontal border
        for (int i = 2; i < _boardHeight - 2; i++)
        {
            seedNode.Add(new BFSNode(1, i, BFSNode.Direction.N));
            seedNode.Add(new BFSNode(_boardWidth-2, i, BFSNode.Direction.N));
        }

        // Prints 32 for the easy board: 8 top cells, 8 bottom cells and 8 cells in each side
        // column, with corners counted once.
        Debug.Log("seed count: " + seedNode.Count);

        // Extra seed
        for (int i = _pairCount / 20; i >= 0; i--)
        {
            // Adds _pairCount / 20 + 1 interior seeds, three for 40 pairs. They fall at x 2..7 and
            // y 2..9, since Random.Range excludes its upper int bound.
            seedNode.Add(new BFSNode(Random.Range(2, _boardWidth - 2), Random.Range(2, _boardHeight - 2), BFSNode.Direction.N));
        }


        // Four ints per pair (seed x, seed y, partner x, partner y), so 40 pairs need 160.
        int[] shuffleArray = new int[_pairCount * 4];
        int shuffleCount = 0;

        // Budget of 4000 passes for 40 pairs; every pass costs one, including passes on seeds
        // whose cell is already empty.
        int tryCount = 100 * _pairCount;
        while (seedNode.Count > 0 && tryCount > 0)
        {
            int index = Random.Range(0, seedNode.Count);
            BFSNode seedPoint = seedNode[index];

            // Seeds can repeat or point at cells already emptied; such seeds are only dropped from
            // the list.
            if (_boardData[seedPoint.X, seedPoint.Y] != 0)
            { 
                Debug.Log("---start check for: " + seedPoint);
                // Emptied at once; the search below skips this cell explicitly, so it is neither a
                // partner nor a path cell.
                _boardData[seedPoint.X, seedPoint.Y] = 0;

                List<BFSNode> solutionList = new List<BFSNode>();

                // Same bounded search as IsPairValid: no visited set, no reversing, and a branch
                // dies at its third turn. Any occupied cell reached ends that branch as a
                // candidate. A cell reached along several paths is listed several times, which
                // raises its chance in the random pick.
                Queue<BFSNode> queue = new Queue<BFSNode>();
                // North
                queue.Enqueue(new BFSNode(seedPoint.X, seedPoint.Y - 1, BFSNode.Direction.N));
                // West
                queue.Enqueue(new BFSNode(seedPoint.X - 1, seedPoint.Y, BFSNode.Direction.W));
                // South
                queue.Enqueue(new BFSNode(seedPoint.X, seedPoint.Y + 1, BFSNode.Direction.S));
                // East
                queue.Enqueue(new BFSNode(seedPoint.X + 1, seedPoint.Y, BFSNode.Direction.E));

                BFSNode node = queue.Dequeue();

                do
                {
                    bool isValidNode = true;
                    // Is not original node
                    isValidNode &= !(node.X == seedPoint.X && node.Y == seedPoint.Y);
                    // Turn counter is less than 3
                    isValidNode &= node.TurnCount < 3;

                    // is still valid node
                    if (isValidNode)
                    {
                        // Is a pair
                        if (_boardData[node.X, node.Y] != 0)
                        {
                            // Got solution
                            solutionList.Add(node);
                        }
                        // Continue searching
                        else
                        {
                            // North
                            if (node.Facing != BFSNode.Direction.S && node.Y > 0)
                                queue.Enqueue(new BFSNode(node.X, node.Y - 1, BFSNode.Direction.N, node));
                            // West
                            if (node.Facing != BFSNode.Direction.E && node.X > 0)
                                queue.Enqueue(new BFSNode(node.X - 1, node.Y, BFSNode.Direction.W, node));
                            // South
                            if (node.Facing != BFSNode.Direction.N && node.Y < _boardHeight - 1)
                                queue.Enqueue(new BFSNode(node.X, node.Y + 1, BFSNode.Direction.S, node));
                            // East
                            if (node.Facing != BFSNode.Direction.W && node.X < _boardWidth - 1)
                                queue.Enqueue(new BFSNode(node.X + 1, node.Y, BFSNode.Direction.E, node));
                        }
                    }

                    node = (queue.Count > 0) ? queue.Dequeue() : null;
                } while (node != null);

                if (solutionList.Count > 0)
                {
                    BFSNode solution = solutionList[Random.Range(0, solutionList.Count)];
                    Debug.Log("---solution found (" + solutionList.Count + "): " + solution);

                    // Add to list for suffle later
                    shuffleArray[shuffleCount] = seedPoint.X;
                    shuffleArray[shuffleCount + 1] = seedPoint.Y;
                    shuffleArray[shuffleCount + 2] = solution.X;
                    shuffleArray[shuffleCount + 3] = solution.Y;
                    shuffleCount += 4;

                    // Update Seed
                    // Above
                    if (seedPoint.Y > 1)
                        seedNode.Add(new BFSNode(seedPoint.X, seedPoint.Y - 1, BFSNode.Direction.N));
                    // Left
                    if (seedPoint.X > 1)
                        seedNode.Add(new BFSNode(seedPoint.X - 1, seedPoint.Y, BFSNode.Direction.W));
                    // Bottom
                    if (seedPoint.Y < _boardHeight - 2)
                        seedNode.Add(new BFSNode(seedPoint.X, seedPoint.Y + 1, BFSNode.Direction.S));
                    // Right
                    if (seedPoint.X < _boardWidth - 2)
                        seedNode.Add(new BFSNode(seedPoint.X + 1, seedPoint.Y, BFSNode.Direction.E));


                    // The partner is emptied after the seeds around the first cell are queued; if
                    // it is picked as a seed later, it is dropped like any emptied cell.
                    _boardData[solution.X, solution.Y] = 0;
                }
                else
                {
                    // A seed with no reachable partner stops generation. tryCount becomes zero,
                    // the decrement below ends the loop, and the type pass is skipped.
                    tryCount = 0;
                    Debug.LogError("Cannot get solution for seed: " + seedPoint);
                }
            }

            // The chosen seed is removed whether or not it produced a pair.
            seedNode.RemoveAt(index);

            tryCount--;
            if (tryCount <= 0)
            {
                Debug.LogError("Loop take too much time, BREAKING (pair left:" + seedNode.Count + ")");
                seedNode.Clear();
            }
        }

        Debug.Log("Done: " + shuffleCount + " (" + shuffleArray.Length + ")");

        // Skipped when the pass budget ran out or a seed had no partner; cells then keep their 0
        // and 1 markers.
        if (tryCount > 0)
        {
            // Shuffle the array
            int pairType = 1;
            // Types cycle 1..20 for 40 pairs, so each type covers two pairs: pair 0 gets 1, pair
            // 19 gets 20, and pair 20 gets 1 again. Types follow generation order.
            int lastType = _pairCount / 2;

            for (int i = 0; i < shuffleCount; i += 4)
            {
                _boardData[shuffleArray[i], shuffleArray[i + 1]] = pairType;
                _boardData[shuffleArray[i + 2], shuffleArray[i + 3]] = pairType;

                pairType++;
                if (pairType > lastType)
                    pairType = 1;
            }
        }
    }

    #endregion

    #region Refresh

    /// <summary>
    /// Card (i, j) shows padded cell (i+1, j+1): a 0 hides the card, and any other value shows it
    /// with that type.
    /// </summary>
    private void RefreshVisual()
    {
        for (int i = 0; i < _boardWidth - 2; i++)
        {
            for (int j = 0; j < _boardHeight - 2; j++)
            {
                int idx = _boardData[i + 1, j + 1];

                if (idx == 0)
                {
                    _cards[i, j].Hide();
                }
                else
                {
                    _cards[i, j].Show();
                    _cards[i, j].SetType(idx);
                }
            }
        }
    }

    /// <summary>
    /// Always returns false and leaves availPair null.
    /// </summary>
    private bool IsStepAvail(out BFSNode availPair)
    {
        availPair = null;
        return false;
    }

    #endregion

    #region Controls

    /// <summary>
    /// x and y are card coordinates, and board lookups add one. Clicking the selected card again
    /// does nothing; a second card that does not match becomes the new selection.
    /// </summary>
    private void CardClicked(int x, int y)
    {
        Card card = _cards[x, y];

        int idx = _boardData[card.XCoordinate + 1, card.YCoordinate + 1];
        if (idx != 0)
        { 
            if (_activeCard != null)
            {
                if (_activeCard != card)
                {
                    Vector2[] route;
                    if (IsPairValid(_activeCard.XCoordinate, _activeCard.YCoordinate, card.XCoordinate, card.YCoordinate, out route))
                    {
                        // The coroutine clears both cells before its first yield, so later clicks
                        // already see them as empty.
                        StartCoroutine(ProcessPair(_activeCard, card, route));
                    }
                    else
                    {
                        _activeCard.SetSelected(false);
                        _activeCard = card;
                        _activeCard.SetSelected(true);
                    }
                }
            }
            else
            {
                _activeCard = _cards[x, y];
                _activeCard.SetSelected(true);
            }
        }
        else
        {
            Debug.LogWarning("Click on blank space");
        }
    }

    /// <summary>
    /// Runs straight through to its yield, so board cells, score and lines change before
    /// StartCoroutine returns; a win is reported one frame later.
    /// </summary>
    private IEnumerator ProcessPair(Card first, Card second, Vector2[] route)
    {
        bool isWin = false;

        // Remove from data
        _pairCount--;
        _boardData[first.XCoordinate + 1, first.YCoordinate + 1] = 0;
        _boardData[second.XCoordinate + 1, second.YCoordinate + 1] = 0;

        // _pairCount reaches zero after 40 matches; the full scan then confirms that no cell still
        // holds a type.
        if (_pairCount <= 0 && IsGameFinished())
        {
            isWin = true;
            Debug.Log("Should be win");
        }

        AddScore(10);

        HideLines();
        // route has TurnCount + 2 points, so segment i joins point i to point i+1 and uses
        // Lines[i].
        for (int i=0; i<route.Length-1; i++)
        {
            Debug.Log(((int)route[i].x) + "," + ((int)route[i].y) + " -> " + ((int)route[i + 1].x) + "," + ((int)route[i + 1].y));

            // route holds padded-grid coordinates, the same indexing as _anchors.
            RectTransform rtA = _anchors[(int)route[i].x, (int)route[i].y].GetComponent<RectTransform>();
            RectTransform rtB = _anchors[(int)route[i + 1].x, (int)route[i + 1].y].GetComponent<RectTransform>();

            Lines[i].sizeDelta = Vector2.one * 10;
            // The pivot sits on the end at A. On x it is 0 when B is to the right and 1 when B is
            // to the left. On y it is 1 when B has a larger board y, so the rect grows downward,
            // and 0 when smaller. The unchanged axis gets 0.5.
            Lines[i].pivot = new Vector2(route[i + 1].x > route[i].x ? 0 : route[i + 1].x < route[i].x ? 1 : 0.5f,
                                  route[i + 1].y > route[i].y ? 1 : route[i + 1].y < route[i].y ? 0 : 0.5f);
            // Parented to A with a zero local position, so the pivot lands on A.
            Lines[i].SetParent(rtA);
            Lines[i].localPosition = Vector3.zero;

            // Equal local x means a vertical segment whose length is the y distance, with
            // thickness 10; otherwise the segment is horizontal.
            if (rtB.localPosition.x == rtA.localPosition.x)
            {
                Lines[i].sizeDelta = new Vector2(10, Mathf.Abs(rtB.localPosition.y - rtA.localPosition.y));
            }
            else
            {
                Lines[i].sizeDelta = new Vector2(Mathf.Abs(rtB.localPosition.x - rtA.localPosition.x), 10);
            }

            Lines[i].gameObject.SetActive(true);
        }

        // Process assets
        first.Hide();
        second.Hide();

        // One frame passes before OnWin.
        yield return null;

        if (isWin)
        {
            OnWin();
        }
    }

    #endregion

    #region Game

    private void OnWin()
    {
        Debug.Log("OnWin");
        Game.FinishGame(GameData.Score);
    }

    private void OnLose()
	{
        Game.FinishGame(GameData.Score);
    }

    // BFS to check valid pair
    private bool IsPairValid(int x, int y, int x2, int y2, out Vector2[] route)
    {
        // By default, asks for the route with the fewest turns.
        return IsPairValid(x, y, x2, y2, out route, true);
    }

    /// <summary>
    /// Takes card coordinates and searches the padded board. A pair is valid when both cells are
    /// distinct, occupied and of the same type, and a path through empty cells joins them with at
    /// most two turns. route gets the padded points start, each corner, end; it stays empty on
    /// failure.
    /// </summary>
    private bool IsPairValid(int x, int y, int x2, int y2, out Vector2[] route, bool isOptimalSolution)
    {
        int thisX = x + 1;
        int thisY = y + 1;
        int thatX = x2 + 1;
        int thatY = y2 + 1;
        route = new Vector2[0];

        bool isValid = !(x == x2 && y == y2);
        isValid &= !(_boardData[thisX, thisY] == 0);
        isValid &= !(_boardData[thatX, thatY] == 0);
        isValid &= (_boardData[thisX, thisY] == _boardData[thatX, thatY]);

        if (isValid)
        {
            // Solve with BFS, with rule: wiggle only 3 count
            Queue<BFSNode> queue = new Queue<BFSNode>();

            // North
            if (thisY > 0)
                queue.Enqueue(new BFSNode(thisX, thisY - 1, BFSNode.Direction.N));
            // West
            if (thisX > 0)
                queue.Enqueue(new BFSNode(thisX - 1, thisY, BFSNode.Direction.W));
            // South
            if (thisY < _boardHeight - 1)
                queue.Enqueue(new BFSNode(thisX, thisY + 1, BFSNode.Direction.S));
            // East
            if (thisX < _boardWidth - 1)
                queue.Enqueue(new BFSNode(thisX + 1, thisY, BFSNode.Direction.E));


            // Every path that reaches the target is kept, so the one with the fewest turns can be
            // chosen.
            List<BFSNode> targetHits = new List<BFSNode>();
            bool foundSolution = false;
            BFSNode node = queue.Dequeue();
            do
            {
                // Not too much curve yet
                if (node.TurnCount < 3)
                {
                    // Found the target
                    if (node.X == thatX && node.Y == thatY)
                    {
                        // The target is tested before emptiness because it is occupied; any other
                        // occupied cell simply ends its branch.
                        targetHits.Add(node);

                        // With isOptimalSolution false, the first hit ends the search; otherwise
                        // only a zero-turn hit does, since none can beat it.
                        if (!isOptimalSolution || node.TurnCount == 0)
                            foundSolution = true;
                    }
                    // Still empty cell
                    else if (_boardData[node.X, node.Y] == 0)
                    {
                        // North
                        if (node.Facing != BFSNode.Direction.S && node.Y > 0)
                            queue.Enqueue(new BFSNode(node.X, node.Y - 1, BFSNode.Direction.N, node));
                        // West
                        if (node.Facing != BFSNode.Direction.E && node.X > 0)
                            queue.Enqueue(new BFSNode(node.X - 1, node.Y, BFSNode.Direction.W, node));
                        // South
                        if (node.Facing != BFSNode.Direction.N && node.Y < _boardHeight - 1)
                            queue.Enqueue(new BFSNode(node.X, node.Y + 1, BFSNode.Direction.S, node));
                        // East
                        if (node.Facing != BFSNode.Direction.W && node.X < _boardWidth - 1)
                            queue.Enqueue(new BFSNode(node.X + 1, node.Y, BFSNode.Direction.E, node));
                    }

                }

                // Optimal solution, keep going untill we found no turn solution if exist
                // Otherwise, GG. last node found
                if (!foundSolution)
                {
                    // Once a solution is found, node stays on that hit, and the code after the
                    // loop uses it directly.
                    node = (queue.Count > 0) ? queue.Dequeue() : null;
                }
            } while (node != null && !foundSolution);

            if (targetHits.Count > 0)
            { 
                // Check if there's better solution path
                if (!foundSolution)
                {
                    // The queue ran out, so the hit with the fewest turns is chosen, keeping the
                    // earliest one on ties.
                    if (targetHits.Count == 1)
                    {
                        node = targetHits[0];
                    }
                    else
                    {
                        // Find the node with minimum TurnCount
                        int minCounter = targetHits[0].TurnCount;
                        int minIdx = 0;
                        int count = targetHits.Count;
                        for (int i = 1; i < count; i++)
                        {
                            if (targetHits[i].TurnCount < minCounter)
                            {
                                minCounter = targetHits[i].TurnCount;
                                minIdx = i;
                            }
                        }

                        node = targetHits[minIdx];
                    }
                }

                // Get the winning way
                route = new Vector2[node.TurnCount + 2];

                // Start with the enemy (end then start), and don't care about rotation
                route[route.Length - 1] = new Vector2(thatX, thatY);

                // Walks back from the hit; a node whose facing differs from the node after it is a
                // corner. Example: from the start, east, east, then south to the target. Walking
                // back, the second east node differs from the south nodes and becomes route[1].
                int j = route.Length - 2;
                BFSNode.Direction lastDir = node.Facing;
                BFSNode solutionNode = node;
                while (solutionNode != null)
                {
                    if (solutionNode.Facing != lastDir)
                    {
                        route[j] = new Vector2(solutionNode.X, solutionNode.Y);
                        j--;
                    }
                    lastDir = solutionNode.Facing;

                    solutionNode = solutionNode.PrevNode;
                }

                // The start cell is not a node, so it is written separately, and the first step's
                // direction never counts as a turn.
                route[0] = new Vector2(thisX, thisY);
            }
            else
            {
                isValid = false;
                Debug.Log("Route not");
            }
        }

        return isValid;
    }

    /// <summary>
    /// Scans the whole padded grid and stops at the first nonzero cell; border cells stay 0.
    /// </summary>
    private bool IsGameFinished()
    {
        bool win = true;

        for (int i = 0; i < _boardWidth && win != false; i++)
        {
            for (int j = 0; j < _boardHeight && win != false; j++)
            {
                win = _boardData[i, j] == 0;
            }
        }

        return win;
    }

    private void AddScore(long addition)
    {
        // GameData.Score is shared: it is reset in Start and passed to FinishGame.
        GameData.Score += addition;

        ScoreUI.text = "" + GameData.Score;
    }

    #endregion

    /// <summary>
    /// One search step on the padded grid. Facing is the direction of the move into this cell,
    /// PrevNode links back along the path, and TurnCount counts direction changes since the first
    /// step.
    /// </summary>
    public class BFSNode
    {
        public int X;
        public int Y;
        public int TurnCount;
        public Direction Facing;
        public BFSNode PrevNode;

        public BFSNode(int x, int y, Direction facing)
        {
            X = x;
            Y = y;
            TurnCount = 0;
            Facing = facing;
            PrevNode = null;
        }

        public BFSNode(int x, int y, Direction facing, BFSNode prevNode) : this(x, y, facing)
        {
            TurnCount = prevNode.TurnCount;

            // A facing that differs from the previous node costs one turn; both searches drop
            // nodes once TurnCount reaches 3.
            if (Facing != prevNode.Facing)
                TurnCount++;

            PrevNode = prevNode;
        }

        public override string ToString()
        { 
            return string.Format("[BFSNode] ({0},{1}) turn:{2} direction:{3} prev:{4}", X, Y, TurnCount, Facing, PrevNode != null ? "("+PrevNode.X + "," + PrevNode.Y + ")" : "null");
        }

        /// <summary>
        /// N lowers y and S raises it; W lowers x and E raises it.
        /// </summary>
        public enum Direction
        {
            N,
            E,
            S,
            W
        }
    }
}
